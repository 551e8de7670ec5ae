/*
 * Shows a timed bottom message. ShowSnackMessage sets the text and a success or failure background
 * from app resources, makes the view take input, fades in a backdrop and slides the content to its
 * resting offset. After the delay it calls Dissmis, which slides the content down and fades the
 * backdrop out, then raises Dismissed.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;

namespace ZALREVIA.Shared.Views;

public partial class BottomSnack : ContentView
{
    const uint shortDuration = 250;
    const uint regularDuration = 500;
    public Action Dismissed;

    public string HeaderText
    {
        get => (string)GetValue(HeaderTextProperty);
        set => SetValue(HeaderTextProperty, value);
    }

    public Color ButtonColor
    {
        get => (Color)GetValue(ButtonColorProperty);
        set => SetValue(ButtonColorProperty, value);
    }

    public static readonly BindableProperty HeaderTextProperty =
        BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(BottomSheet), string.Empty, BindingMode.TwoWay, validateValue: (_, value) => value != null);

    public static readonly BindableProperty ButtonColorProperty =
        BindableProperty.Create(nameof(ButtonColor), typeof(Color), typeof(BottomSnack), Application.Current.RequestedTheme == AppTheme.Light ? Colors.Black : Colors.White, BindingMode.TwoWay, validateValue: (_, value) => value != null);

    public BottomSnack()
    {
        InitializeComponent();
    }

    public async Task ShowSnackMessage(bool isSuccess, string message, int time = 2000)
    {
        MeesageText.Text = message;
        Application.Current.Resources.TryGetValue(isSuccess ? "PayGreen" : "Red", out object a);
        MainContent.BackgroundColor = (Color)a;

        InputTransparent = false;
        BackgroundFader.IsVisible = true;
        // Not awaited, so the fade runs alongside the slide and only the slide gates the delay.
        _ = BackgroundFader.FadeTo(1, shortDuration, Easing.SinInOut);
        await MainContent.TranslateTo(0, 0, regularDuration, Easing.SinInOut);

        // Time is in milliseconds and counts from the end of the slide-in.
        await Task.Delay(time);

        await Dissmis();
    }

    async Task Dissmis()
    {
        _ = MainContent.TranslateTo(0, 50, shortDuration, Easing.SinInOut);
        await BackgroundFader.FadeTo(0, shortDuration, Easing.SinInOut);
        BackgroundFader.IsVisible = true;

        // Lets taps pass through to the views beneath again.
        InputTransparent = true;

        Dismissed?.Invoke();
    }
}
