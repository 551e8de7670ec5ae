/*
 * Draws a radio mark image next to the Name text, and the image follows Checked. A tap does not
 * change Checked by itself, so whatever handles the tap must set Checked.
 */
namespace ZALREVIA.MyData.Src.Components;

/// <summary>
/// A radio mark with its name; the page's tap gesture on it decides what a tap does.
/// </summary>
public class DefaultRadioButton : ContentView
{
    /// <summary>
    /// Swaps the mark image whenever Checked changes; Mark chooses the checked or the unchecked
    /// file.
    /// </summary>
    public static readonly BindableProperty CheckedProperty = BindableProperty.Create(nameof(Checked), typeof(bool), typeof(DefaultRadioButton),
        propertyChanged: (bindable, _, value) => ((DefaultRadioButton)bindable)._mark.Source = Mark((bool)value));
    public static readonly BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(DefaultRadioButton));

    public bool Checked { get => (bool)GetValue(CheckedProperty); set => SetValue(CheckedProperty, value); }
    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }

    /// <summary>
    /// Starts unchecked to match Checked's default of false, because the change callback does not
    /// run for a default value.
    /// </summary>
    private readonly Image _mark = new() { Source = Mark(false) };

    public DefaultRadioButton()
    {
        var name = new Label { FontFamily = "Onest", FontSize = 18, Margin = new Thickness(18, 0, 0, 0) };
        // Binds to the control's own Name, so setting Name in code or in XAML updates the label.
        name.SetBinding(Label.TextProperty, new Binding(nameof(Name), source: this));
        Content = new HorizontalStackLayout { Children = { _mark, name } };
    }

    private static ImageSource Mark(bool isChecked) => isChecked ? "vc_radio_checked.png" : "vc_radio_unchecked.png";
}
