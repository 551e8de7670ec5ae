/*
 * Shows appointment details by making the injected view model the binding context once the XAML
 * components have been created.
 */
using ZALREVIA.EAppointments.ViewModels;

namespace ZALREVIA.EAppointments.Views;

public partial class AppointmentsDetailsPage : ContentPage
{
    private readonly AppointmentsDetailsViewModel _viewModel;

    public AppointmentsDetailsPage(AppointmentsDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
    }
} 
