using ZALREVIA.EAppointments.ViewModels.Asp;

namespace ZALREVIA.EAppointments.Views.Asp;

/// <summary>
/// Last step of a booking with the public services agency: the booking and its reference.
/// </summary>
public partial class AspAppointmentSuccessfulPage : ContentPage
{
    private readonly AspAppointmentSuccessfulViewModel _viewModel;

    public AspAppointmentSuccessfulPage(AspAppointmentSuccessfulViewModel viewModel)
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
