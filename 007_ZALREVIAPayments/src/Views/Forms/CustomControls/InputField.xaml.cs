/*
 * Exposes Value, Title, keyboard and background as bindable properties for the form's XAML, and
 * GetProp turns the field into a Prop for submission. Checks run two ways. While the user types,
 * ValidateWithoutErrorField only hides an error already shown and reports the result to both
 * listeners. On completion or an explicit ValidateField call, the error label is shown or hidden
 * to match the result.
 */
using ZALREVIA.Payments.Models.Forms;

namespace ZALREVIA.Payments.Views.Forms.CustomControls;

/// <summary>
/// A free-text or numeric form field. A numeric field (KeyboardType Numeric) holds an amount above
/// zero, "12,50" read as 12.50; any other field holds non-blank text.
/// </summary>
public partial class InputField : ContentView, Interfaces.FormField
{
    /// <summary>
    /// Binds two-way by default, so a value set here also reaches the source it is bound to.
    /// </summary>
    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(nameof(Value), typeof(string), typeof(InputField), null, BindingMode.TwoWay);

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(InputField), null);

    public static readonly BindableProperty KeyboardTypeProperty =
        BindableProperty.Create(nameof(KeyboardType), typeof(Keyboard), typeof(InputField), Keyboard.Default);

    /// <summary>
    /// The default color is read once, when the type is first initialized, so a later theme change
    /// does not alter it; with no Application.Current it is the light color.
    /// </summary>
    public static readonly BindableProperty FieldBackgroundColorProperty =
        BindableProperty.Create(nameof(FieldBackgroundColor), typeof(Color), typeof(InputField),
            Application.Current?.RequestedTheme == AppTheme.Dark ? Color.Parse("#5B5B5B") : Color.Parse("#EFEFEF"));

    /// <summary>
    /// Both are called with the same result on each text change; either may be left null.
    /// </summary>
    public Action<bool>? ListenerTextChangedStringIsValidated;
    public Action<bool>? ListenerTextChangedNumberIsValidated;

    public ShortProp? Prop { get; set; }

    public string Value { get => (string)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public Keyboard KeyboardType { get => (Keyboard)GetValue(KeyboardTypeProperty); set => SetValue(KeyboardTypeProperty, value); }
    public Color FieldBackgroundColor { get => (Color)GetValue(FieldBackgroundColorProperty); set => SetValue(FieldBackgroundColorProperty, value); }

    public InputField()
    {
        InitializeComponent();
    }

    public void SetMaxLength(int length) => FieldEntry.MaxLength = length;

    /// <summary>
    /// With no Prop attached, every member but Value is null.
    /// </summary>
    public Prop GetProp() => new()
    {
        Type = Prop?.FieldType,
        Value = Value,
        Name = Prop?.FieldName,
        DisplayName = Prop?.DisplayName,
        Id = Prop?.FieldId,
        PropId = Prop?.PropId
    };

    public bool ValidateField()
    {
        var isValid = ValidateWithoutErrorField();
        Error.IsVisible = !isValid;
        return isValid;
    }

    public bool ValidateWithoutErrorField()
    {
        if (string.IsNullOrWhiteSpace(Value))
            return false;
        // For example, "12,50" becomes 12.50 and passes, while "0", "-3" and "abc" fail. "1.234,5"
        // turns into "1.234.5" and fails.
        return KeyboardType != Keyboard.Numeric
            || decimal.TryParse(Value.Replace(",", "."), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var amount) && amount > 0;
    }

    void FieldEntry_Completed(object? sender, EventArgs e) => ValidateField();

    void FieldEntry_TextChanged(object? sender, TextChangedEventArgs e)
    {
        var isValid = ValidateWithoutErrorField();
        if (isValid)
            Error.IsVisible = false;
        ListenerTextChangedStringIsValidated?.Invoke(isValid);
        ListenerTextChangedNumberIsValidated?.Invoke(isValid);
    }
}
