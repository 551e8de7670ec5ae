/*
 * Provides a reusable view with bindable label text and a bindable command. The tap handler runs
 * that command with a null parameter, so bound commands receive no argument.
 */
using System.Windows.Input;

namespace ZALREVIA.Payments.Components;

public partial class BlackStrokeButton : ContentView
{
	/// <summary>
	/// The default is an empty string, so an unset label shows no text rather than null.
	/// </summary>
	public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(BlackStrokeButton), string.Empty);
    public static readonly BindableProperty OnButtonClickedProperty = BindableProperty.Create(nameof(OnButtonClicked), typeof(ICommand), typeof(BlackStrokeButton), null);

    public string ButtonText
    {
        get => (string)GetValue(ButtonTextProperty);
        set => SetValue(ButtonTextProperty, value);
    }
    public ICommand OnButtonClicked
    {
        get => (ICommand)GetValue(OnButtonClickedProperty);
        set => SetValue(OnButtonClickedProperty, value);
    }

    public BlackStrokeButton()
	{
		InitializeComponent();
    }

    void Button_Tapped(object sender, TappedEventArgs e)
    {
        // If no command is bound, the tap does nothing.
        OnButtonClicked?.Execute(null);
    }
}
