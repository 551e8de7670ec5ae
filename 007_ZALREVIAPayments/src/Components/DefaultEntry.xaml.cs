/*
 * A titled text entry control. Title, placeholder, keyboard type, text and a change command are
 * bindable properties, and the text binds two-way by default, so a view model property follows
 * what is typed. Each change of the inner entry's text executes the command with the new text.
 */
using System.Windows.Input;

namespace ZALREVIA.Payments.Components;

/// <summary>
/// A titled text field; Typed follows the text both ways and OnTextChanged runs with each new text.
/// </summary>
public partial class DefaultEntry : ContentView
{
    public static readonly BindableProperty NameProperty =
        BindableProperty.Create(nameof(Name), typeof(string), typeof(DefaultEntry), string.Empty);

    /// <summary>
    /// Because the default mode is TwoWay, a plain binding on Typed writes back to its source
    /// without naming a mode.
    /// </summary>
    public static readonly BindableProperty TypedProperty =
        BindableProperty.Create(nameof(Typed), typeof(string), typeof(DefaultEntry), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty OnTextChangedProperty =
        BindableProperty.Create(nameof(OnTextChanged), typeof(ICommand), typeof(DefaultEntry));

    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DefaultEntry), string.Empty);

    /// <summary>
    /// Defaults to the standard keyboard.
    /// </summary>
    public static readonly BindableProperty KeyboardTypeProperty =
        BindableProperty.Create(nameof(KeyboardType), typeof(Keyboard), typeof(DefaultEntry), Keyboard.Default);

    public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    public Keyboard KeyboardType { get => (Keyboard)GetValue(KeyboardTypeProperty); set => SetValue(KeyboardTypeProperty, value); }
    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public string Typed { get => (string)GetValue(TypedProperty); set => SetValue(TypedProperty, value); }
    public ICommand OnTextChanged { get => (ICommand)GetValue(OnTextChangedProperty); set => SetValue(OnTextChangedProperty, value); }

    public DefaultEntry()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs on every single change, with no delay. When no command is bound nothing happens, and
    /// CanExecute is not consulted.
    /// </summary>
    void Entry_TextChanged(object sender, TextChangedEventArgs e) => OnTextChanged?.Execute(e.NewTextValue);
}
