/*
 * Builds a labelled text field in code as a vertical stack. The stack holds the label, a row with
 * the Entry and an optional currency label, and a red error line. Each inner binding names this
 * control as its source, so the caller's BindingContext only feeds the bindable properties.
 * ValueText is two-way with the Entry, and every text change runs TextChanged with the new text.
 * ErrorMessage shows only while HasError is true; the two are set separately.
 */
using System.Windows.Input;

namespace ZALREVIA.Shared.Components;

/// <summary>
/// A labelled text field with an optional currency suffix and an error line.
/// </summary>
public class TextInput : ContentView
{
    public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(TextInput));
    /// <summary>
    /// When InputType is not set, the entry uses Keyboard.Default.
    /// </summary>
    public static readonly BindableProperty InputTypeProperty = BindableProperty.Create(nameof(InputType), typeof(Keyboard), typeof(TextInput), Keyboard.Default);
    public static readonly BindableProperty PlaceHolderProperty = BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(TextInput));
    /// <summary>
    /// ValueText binds two-way by default, so typed text reaches the caller's bound property
    /// without a mode in markup.
    /// </summary>
    public static readonly BindableProperty ValueTextProperty = BindableProperty.Create(nameof(ValueText), typeof(string), typeof(TextInput), null, BindingMode.TwoWay);
    public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(TextInput));
    public static readonly BindableProperty TextChangedProperty = BindableProperty.Create(nameof(TextChanged), typeof(ICommand), typeof(TextInput));
    public static readonly BindableProperty HasErrorProperty = BindableProperty.Create(nameof(HasError), typeof(bool), typeof(TextInput));
    public static readonly BindableProperty RequiredProperty = BindableProperty.Create(nameof(Required), typeof(bool), typeof(TextInput));
    public static readonly BindableProperty ShowCurrencyProperty = BindableProperty.Create(nameof(ShowCurrency), typeof(bool), typeof(TextInput));
    public static readonly BindableProperty CurrencyValueProperty = BindableProperty.Create(nameof(CurrencyValue), typeof(string), typeof(TextInput));

    public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    public Keyboard InputType { get => (Keyboard)GetValue(InputTypeProperty); set => SetValue(InputTypeProperty, value); }
    public string PlaceHolder { get => (string)GetValue(PlaceHolderProperty); set => SetValue(PlaceHolderProperty, value); }
    public string ValueText { get => (string)GetValue(ValueTextProperty); set => SetValue(ValueTextProperty, value); }
    public string ErrorMessage { get => (string)GetValue(ErrorMessageProperty); set => SetValue(ErrorMessageProperty, value); }
    public ICommand TextChanged { get => (ICommand)GetValue(TextChangedProperty); set => SetValue(TextChangedProperty, value); }
    public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
    public bool Required { get => (bool)GetValue(RequiredProperty); set => SetValue(RequiredProperty, value); }
    public bool ShowCurrency { get => (bool)GetValue(ShowCurrencyProperty); set => SetValue(ShowCurrencyProperty, value); }
    public string CurrencyValue { get => (string)GetValue(CurrencyValueProperty); set => SetValue(CurrencyValueProperty, value); }

    /// <summary>
    /// The caller's key for this field, handed back with its value.
    /// </summary>
    public string Tag { get; set; }

    public TextInput()
    {
        var label = new Label { FontFamily = "Onest", FontSize = 14 };
        // The label text joins Label and Required through RequiredLabelConverter, so it updates
        // when either one changes.
        label.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, new MultiBinding
        {
            Bindings = { new Binding(nameof(Label), source: this), new Binding(nameof(Required), source: this) },
            Converter = new RequiredLabelConverter()
        });

        var entry = new Entry { FontFamily = "Onest", FontSize = 16 };
        // Typing updates ValueText, and setting ValueText from the bound source updates the entry.
        entry.SetBinding(Entry.TextProperty, new Binding(nameof(ValueText), BindingMode.TwoWay, source: this));
        entry.SetBinding(Entry.KeyboardProperty, new Binding(nameof(InputType), source: this));
        entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(PlaceHolder), source: this));
        // This runs for every change of the entry's text, including one caused by ValueText being
        // set from outside. CanExecute is not checked.
        entry.TextChanged += (_, e) => TextChanged?.Execute(e.NewTextValue);

        var currency = new Label { FontFamily = "Onest", FontSize = 16, VerticalOptions = LayoutOptions.Center };
        currency.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, new Binding(nameof(CurrencyValue), source: this));
        // CurrencyValue stays bound while hidden, so only ShowCurrency decides whether the suffix
        // appears.
        currency.SetBinding(IsVisibleProperty, new Binding(nameof(ShowCurrency), source: this));

        var error = new Label { FontFamily = "Onest", FontSize = 12, TextColor = Colors.Red };
        error.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, new Binding(nameof(ErrorMessage), source: this));
        // A non-empty ErrorMessage stays hidden until HasError is true.
        error.SetBinding(IsVisibleProperty, new Binding(nameof(HasError), source: this));

        // The Star column gives the entry the remaining width, and the Auto column gives the
        // currency label only what it needs.
        var field = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
        field.Add(entry, 0, 0);
        field.Add(currency, 1, 0);

        Content = new VerticalStackLayout { Spacing = 4, Children = { label, field, error } };
    }

    /// <summary>
    /// Label "Amount" with Required true gives "Amount *", and with Required false gives "Amount".
    /// A null Label with Required true gives " *", because concatenating null adds nothing. Any
    /// Required value other than the boxed bool true adds no star. ConvertBack throws, but the
    /// label's text binding is one-way.
    /// </summary>
    private class RequiredLabelConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            values[0] + (values[1] is true ? " *" : "");

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
