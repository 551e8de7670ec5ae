/*
 * Renders a rounded card with a header and one DescriptionBox row per MoreInfoItem. Every time
 * Items is set, the rows are rebuilt from scratch, each followed by a thin grey divider if the
 * item asks for one. The header binds to the card's own Header property.
 */
using ZALREVIA.MyData.Src.Models;

namespace ZALREVIA.MyData.Src.Components;

/// <summary>
/// A card with a header and name/description rows, each row with a divider under it unless it
/// asks for none.
/// </summary>
public class MoreInfoBox : ContentView
{
    public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(MoreInfoBox));
    /// <summary>
    /// Rebuilds only when Items itself is replaced; editing the same List sends no notice, so a new
    /// list must be assigned for the card to show changes.
    /// </summary>
    public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(List<MoreInfoItem>), typeof(MoreInfoBox),
        propertyChanged: (bindable, _, _) => ((MoreInfoBox)bindable).ShowItems());

    public string Header { get => (string)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public List<MoreInfoItem> Items { get => (List<MoreInfoItem>)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }

    /// <summary>
    /// Holds only the generated rows, so ShowItems can clear it without touching the header.
    /// </summary>
    private readonly VerticalStackLayout _rows = new() { Padding = new Thickness(25, 0, 25, 25) };

    public MoreInfoBox()
    {
        var header = new Label { FontFamily = "OnestMedium", FontSize = 18, Margin = new Thickness(25, 25, 25, 8) };
        header.SetBinding(Label.TextProperty, new Binding(nameof(Header), source: this));
        Content = new Border
        {
            StrokeThickness = 0,
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 31 },
            Content = new VerticalStackLayout { Children = { header, _rows } }
        };
    }

    private void ShowItems()
    {
        _rows.Children.Clear();
        // A null Items leaves the card with its header and no rows.
        foreach (var item in Items ?? new())
        {
            _rows.Children.Add(new DescriptionBox { Name = item.Name, Description = item.Description, Margin = new Thickness(0, 16, 0, 0) });
            if (item.ShowDivider)
                _rows.Children.Add(new BoxView { HeightRequest = 1, Margin = new Thickness(0, 16, 0, 0), Color = Color.FromArgb("#B8B8B8") });
        }
    }
}
