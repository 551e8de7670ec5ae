/*
 * A reusable view whose text, image and tap command are bindable properties set by its consumer,
 * and whose tap handler runs the bound command. All three properties bind two-way by default.
 */
namespace ZALREVIA.Payments.Components;

using Microsoft.Maui.Controls;
using System.Windows.Input;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RedButton : ContentView
{
    public static readonly BindableProperty ButtonTextProperty =
        BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(RedButton), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty ButtonImageProperty =
        BindableProperty.Create(nameof(ButtonImage), typeof(ImageSource), typeof(RedButton), null, BindingMode.TwoWay);

    /// <summary>
    /// Defaults to null, so a command must be bound before the first tap reaches Button_Tapped.
    /// </summary>
    public static readonly BindableProperty OnButtonClickedProperty =
        BindableProperty.Create(nameof(OnButtonClicked), typeof(ICommand), typeof(RedButton), null, BindingMode.TwoWay);

    public string ButtonText
    {
        get => (string)GetValue(ButtonTextProperty);
        set => SetValue(ButtonTextProperty, value);
    }

    public ImageSource ButtonImage
    {
        get => (ImageSource)GetValue(ButtonImageProperty);
        set => SetValue(ButtonImageProperty, value);
    }

    public ICommand OnButtonClicked
    {
        get => (ICommand)GetValue(OnButtonClickedProperty);
        set => SetValue(OnButtonClickedProperty, value);
    }

    public RedButton()
    {
        // Builds the child elements declared in the matching XAML.
        InitializeComponent();
    }

    void Button_Tapped(object sender, TappedEventArgs e)
    {
        // Passes no command parameter and does not check CanExecute first.
        OnButtonClicked.Execute(null);
    }
}
