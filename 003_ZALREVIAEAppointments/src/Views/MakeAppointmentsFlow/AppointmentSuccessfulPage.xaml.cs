using ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow;

namespace ZALREVIA.EAppointments.Views.MakeAppointmentsFlow;

/// <summary>
/// Last step of booking: the appointments made, with their code.
/// </summary>
public partial class AppointmentSuccessfulPage : ContentPage
{
    private readonly AppointmentSuccessfulViewModel _viewModel;

    public AppointmentSuccessfulPage(AppointmentSuccessfulViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.OnAppearing();
    }
}
