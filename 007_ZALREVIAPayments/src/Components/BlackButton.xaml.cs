/*
 * A rounded, tappable button whose background follows its Clickable state, the app theme and an
 * optional custom colour. Text, image, height, radius and the tap command are bindable properties.
 * Changes to Clickable or ButtonColor recolour the border, and a new radius reshapes it. A tap
 * executes the command with ButtonParameter, but only while Clickable is true.
 */
using System.Windows.Input;

namespace ZALREVIA.Payments.Components;

/// <summary>
/// A rounded button; while Clickable is false it is greyed and a tap does nothing.
/// </summary>
public partial class BlackButton : ContentView
{
    public static readonly BindableProperty ButtonTextProperty =
        BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(BlackButton), string.Empty);

    public static readonly BindableProperty ButtonImageProperty =
        BindableProperty.Create(nameof(ButtonImage), typeof(ImageSource), typeof(BlackButton));

    /// <summary>
    /// Defaults to true, and each change recolours the button.
    /// </summary>
    public static readonly BindableProperty ClickableProperty =
        BindableProperty.Create(nameof(Clickable), typeof(bool), typeof(BlackButton), true, propertyChanged: (b, _, _) => ((BlackButton)b).UpdateColor());

    public static readonly BindableProperty OnButtonClickedProperty =
        BindableProperty.Create(nameof(OnButtonClicked), typeof(ICommand), typeof(BlackButton));

    public static readonly BindableProperty ButtonParameterProperty =
        BindableProperty.Create(nameof(ButtonParameter), typeof(object), typeof(BlackButton));

    /// <summary>
    /// Unset by default, which leaves the theme colours in use.
    /// </summary>
    public static readonly BindableProperty ButtonColorProperty =
        BindableProperty.Create(nameof(ButtonColor), typeof(Color), typeof(BlackButton), propertyChanged: (b, _, _) => ((BlackButton)b).UpdateColor());

    public static readonly BindableProperty ButtonHeightProperty =
        BindableProperty.Create(nameof(ButtonHeight), typeof(double), typeof(BlackButton), 62d);

    /// <summary>
    /// Only a changed value reaches ButtonShape, because the callback does not run for the default.
    /// The default of 31 is half of the 62 default height.
    /// </summary>
    public static readonly BindableProperty ButtonRadiusProperty =
        BindableProperty.Create(nameof(ButtonRadius), typeof(double), typeof(BlackButton), 31d, propertyChanged: (b, _, n) => ((BlackButton)b).ButtonShape.CornerRadius = (double)n);

    public string ButtonText { get => (string)GetValue(ButtonTextProperty); set => SetValue(ButtonTextProperty, value); }
    public ImageSource ButtonImage { get => (ImageSource)GetValue(ButtonImageProperty); set => SetValue(ButtonImageProperty, value); }
    public bool Clickable { get => (bool)GetValue(ClickableProperty); set => SetValue(ClickableProperty, value); }
    public ICommand OnButtonClicked { get => (ICommand)GetValue(OnButtonClickedProperty); set => SetValue(OnButtonClickedProperty, value); }
    public object ButtonParameter { get => GetValue(ButtonParameterProperty); set => SetValue(ButtonParameterProperty, value); }
    public Color ButtonColor { get => (Color)GetValue(ButtonColorProperty); set => SetValue(ButtonColorProperty, value); }
    public double ButtonHeight { get => (double)GetValue(ButtonHeightProperty); set => SetValue(ButtonHeightProperty, value); }
    public double ButtonRadius { get => (double)GetValue(ButtonRadiusProperty); set => SetValue(ButtonRadiusProperty, value); }

    public BlackButton()
    {
        InitializeComponent();
        // Colours the border once at construction, since the property callbacks run only on later
        // changes.
        UpdateColor();
    }

    void UpdateColor()
    {
        // The theme is read at the moment of the call.
        var dark = Application.Current?.RequestedTheme == AppTheme.Dark;
        // The resource key is HumanWhite when clickable in the dark theme, HumanBlack when
        // clickable in the light theme, and LGray3 when not clickable. A set ButtonColor overrides
        // only the clickable case. If the key is not found, the border keeps its current colour.
        if (Application.Current?.Resources.TryGetValue(Clickable ? (dark ? "HumanWhite" : "HumanBlack") : "LGray3", out var color) == true)
            ButtonBorder.BackgroundColor = Clickable && ButtonColor != null ? ButtonColor : (Color)color;
    }

    /// <summary>
    /// The command's CanExecute is not checked; Clickable alone gates the tap.
    /// </summary>
    void Button_Tapped(object sender, TappedEventArgs e)
    {
        if (Clickable)
            OnButtonClicked?.Execute(ButtonParameter);
    }
}
