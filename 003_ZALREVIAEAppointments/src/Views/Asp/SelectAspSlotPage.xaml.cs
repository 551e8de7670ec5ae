using ZALREVIA.EAppointments.ViewModels.Asp;
using Calendar = ZALREVIA.Shared.Views.CustomCalendar.Calendar;

namespace ZALREVIA.EAppointments.Views.Asp;

/// <summary>
/// Second step of a booking with the public services agency: the day (in a calendar sheet) and
/// the hour.
/// </summary>
public partial class SelectAspSlotPage : ContentPage
{
    public SelectAspSlotPage(SelectAspSlotViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        viewModel.OpenCustomCalendar = OpenCalendar;
        viewModel.CloseCustomCalendar = async () => await SelectDayBottomSheet.CloseBottomSheet();
        viewModel.ShowSnackMessage = async (result, message) => await BottomSnack.ShowSnackMessage(result, message, 2000);
    }

    private async void OpenCalendar(Calendar calendar)
    {
        CalendarLayout.Clear();
        calendar.HeaderSectionTemplate = (DataTemplate)Resources["CalendarHeader"];
        CalendarLayout.Add(calendar);
        await SelectDayBottomSheet.OpenBottomSheet();
    }
}
