/*
 * Lets the view model drive this page: the constructor hands it three page methods as callbacks.
 * Through them the view model fills the services layout, which also clears its LoadingViews flag,
 * and shows or hides a calendar in a bottom sheet.
 */
using ZALREVIA.Shared.Views.CustomCalendar;
namespace ZALREVIA.EAppointments.Views.MakeAppointmentsFlow;

using ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow;
using ZALREVIA.EAppointments.Views.CustomViews;

public partial class SelectDateForServicePage : ContentPage
{
    private SelectDateForServiceViewModel _viewModel;

	public SelectDateForServicePage(SelectDateForServiceViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
        _viewModel = viewModel;

        _viewModel.OpenCustomCalendar = OpenCalendar;
        _viewModel.CloseCustomCalendar = CloseCalendar;
        _viewModel.PopulateServiceList = PopulateLayoutWithServices;
    }

    private void PopulateLayoutWithServices(List<ServiceAppointment> obj)
    {
        // Clearing first makes each call replace the shown services rather than append to them.
        LayoutServices.Clear();
        
        foreach (var service in obj)
        {
            LayoutServices.Add(service);
        }

        _viewModel.LoadingViews = false;
    }

    private async void OpenCalendar(ZALREVIA.Shared.Views.CustomCalendar.Calendar calendar)
    {
        // Removing the previous calendar keeps a single calendar in the layout.
        CalendarLayout.Clear();

        // The CalendarHeader template must be defined in this page's resources.
        calendar.HeaderSectionTemplate = (DataTemplate)Resources["CalendarHeader"];
        CalendarLayout.Add(calendar);

        await SelectDayBottomSheet.OpenBottomSheet();
    }

    private async void CloseCalendar()
    {
        await SelectDayBottomSheet.CloseBottomSheet();
    }
}
