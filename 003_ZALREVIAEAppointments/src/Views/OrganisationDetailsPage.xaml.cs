using ZALREVIA.EAppointments.ViewModels;

namespace ZALREVIA.EAppointments.Views;

/// <summary>
/// A location with its contact details and services; the first step of booking.
/// </summary>
public partial class OrganisationDetailsPage : ContentPage
{
    public OrganisationDetailsPage(OrganisationDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
