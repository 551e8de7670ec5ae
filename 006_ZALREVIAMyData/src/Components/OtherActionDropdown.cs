/*
 * Shows a translated "OtherActions" header; tapping it opens or closes the action list and passes
 * the new open state to OpenClosedAction. Every time Items is set, the list is rebuilt with one
 * tappable label per string, and each label passes its own text to ItemSelected. The whole control
 * is hidden until Items has at least one entry.
 */
using System.Windows.Input;
using LocalizationResourceManager.Maui;

namespace ZALREVIA.MyData.Src.Components;

/// <summary>
/// "Other actions": a header that opens or closes the list of actions; tapping an action hands it
/// to ItemSelected. Hidden while there are no actions.
/// </summary>
public class OtherActionDropdown : ContentView
{
    public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IList<string>), typeof(OtherActionDropdown),
        propertyChanged: (bindable, _, _) => ((OtherActionDropdown)bindable).ShowItems());
    public static readonly BindableProperty ItemSelectedProperty = BindableProperty.Create(nameof(ItemSelected), typeof(ICommand), typeof(OtherActionDropdown));
    public static readonly BindableProperty OpenClosedActionProperty = BindableProperty.Create(nameof(OpenClosedAction), typeof(ICommand), typeof(OtherActionDropdown));

    public IList<string> Items { get => (IList<string>)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }
    public ICommand ItemSelected { get => (ICommand)GetValue(ItemSelectedProperty); set => SetValue(ItemSelectedProperty, value); }
    public ICommand OpenClosedAction { get => (ICommand)GetValue(OpenClosedActionProperty); set => SetValue(OpenClosedActionProperty, value); }

    private readonly VerticalStackLayout _actions = new() { IsVisible = false, Padding = new Thickness(24, 0, 24, 12) };

    public OtherActionDropdown()
    {
        var header = new Label { FontFamily = "OnestMedium", FontSize = 18, Margin = new Thickness(24, 20) };
        // The header text comes from the localization resources under the key "OtherActions",
        // through the binding that TranslateExtension provides.
        header.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "OtherActions" }).ProvideValue(null!));
        header.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(() =>
            {
                // Toggled first, so the command receives the new state: true means the list has
                // just opened.
                _actions.IsVisible = !_actions.IsVisible;
                OpenClosedAction?.Execute(_actions.IsVisible);
            })
        });
        Content = new Border
        {
            StrokeThickness = 0,
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 30 },
            Content = new VerticalStackLayout { Children = { header, _actions } }
        };
        // Hidden from the start, because ShowItems only runs once Items is set.
        IsVisible = false;
    }

    private void ShowItems()
    {
        _actions.Children.Clear();
        foreach (var item in Items ?? new List<string>())
        {
            var action = new Label { Text = item, FontFamily = "Onest", FontSize = 16, Padding = new Thickness(0, 12) };
            // foreach gives each pass its own item variable, so each label sends its own text, not
            // the last one's.
            action.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => ItemSelected?.Execute(item)) });
            _actions.Children.Add(action);
        }
        // A null or empty Items hides the whole control; rebuilding leaves the list's open or
        // closed state as it was.
        IsVisible = _actions.Children.Count > 0;
    }
}
