/*
 * Shows two stacked labels: the caption from Name in a 14-point regular font, and the value from
 * Description in an 18-point medium font 4 units below it. Both labels bind to the control's own
 * properties, so setting them directly updates the text. MoreInfoBox builds its rows from this
 * control.
 */
namespace ZALREVIA.MyData.Src.Components;

/// <summary>
/// A caption with its value under it.
/// </summary>
public class DescriptionBox : ContentView
{
    public static readonly BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(DescriptionBox));
    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(DescriptionBox));

    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }

    public DescriptionBox()
    {
        var name = new Label { FontFamily = "Onest", FontSize = 14 };
        name.SetBinding(Label.TextProperty, new Binding(nameof(Name), source: this));
        var description = new Label { FontFamily = "OnestMedium", FontSize = 18, Margin = new Thickness(0, 4, 0, 0) };
        description.SetBinding(Label.TextProperty, new Binding(nameof(Description), source: this));
        Content = new VerticalStackLayout { Children = { name, description } };
    }
}
