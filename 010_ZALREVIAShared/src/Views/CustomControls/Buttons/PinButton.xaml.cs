/*
 * Wraps an inner button as a keypad key that, when clicked, raises its own Clicked callback with
 * its bound Digit text parsed to an integer.
 */
namespace ZALREVIA.Shared.Views.CustomControls.Buttons;

public partial class PinButton : ContentView
{
    public EventHandler<int> Clicked { get; set; }

    public string Digit
    {
        get { return (string)GetValue(DigitProperty); }
        set { SetValue(DigitProperty, value); }
    }

    public static readonly BindableProperty DigitProperty =
        BindableProperty.Create(
            nameof(Digit),
            typeof(string),
            typeof(PinButton),
            string.Empty,
            BindingMode.OneWay);

    public PinButton()
    {
        InitializeComponent();
        DigitButton.Clicked += ButtonClicked;
    }

    void ButtonClicked(object sender, EventArgs e)
    {
        // Digit must hold integer text by click time, because int.Parse throws FormatException on
        // the empty default or on any non-numeric text.
        Clicked?.Invoke(sender, int.Parse(Digit));
    }
}
