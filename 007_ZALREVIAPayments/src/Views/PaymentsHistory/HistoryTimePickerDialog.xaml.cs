/*
 * Modal page bound to a history time-picker view model: each time it appears it sizes its
 * background to half the window height, tapped sections fade in, and picking a date writes it as
 * short text and closes the modal.
 */
using ZALREVIA.Payments.Components;

namespace ZALREVIA.Payments.Views.PaymentsHistory;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HistoryTimePickerDialog : ContentPage
{
    public HistoryTimePickerDialog(ViewModels.PaymentsHistory.HistoryTimePickerViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Recomputed on every appearance, so an 800-unit-tall window gives a 400-unit background.
        double heigth = Window.Height / 2;
        Background.HeightRequest = heigth;
    }

    void Month_Tapped(object sender, TappedEventArgs e)
    {
        Utils.Animations.FadeIn(MonthFrame);
    }

    void Months_Tapped(object sender, TappedEventArgs e)
    {
        Utils.Animations.FadeIn(MonthsFrame);
    }

    void Year_Tapped(object sender, TappedEventArgs e)
    {
        Utils.Animations.FadeIn(YearFrame);
    }

    void Date_Tapped(object sender, TappedEventArgs e)
    {
        Utils.Animations.FadeIn(SelectedDate);
    }

    void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
        // A null NewDate leaves the text empty instead of throwing.
        DateText.Text = e.NewDate?.ToShortDateString() ?? "";
        Navigation.PopModalAsync();
    }
}
