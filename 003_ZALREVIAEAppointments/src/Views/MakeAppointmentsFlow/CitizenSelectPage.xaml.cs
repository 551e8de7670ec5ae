using ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow;

namespace ZALREVIA.EAppointments.Views.MakeAppointmentsFlow;

/// <summary>
/// First step of booking: the citizenship and the services to book.
/// </summary>
public partial class CitizenSelectPage : ContentPage
{
    private readonly CitizenSelectViewModel _viewModel;

    public CitizenSelectPage(CitizenSelectViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
    }

    /// <summary>
    /// The choice of citizenship shows the services; the view model's fields raise no change, so
    /// Continue is checked again here.
    /// </summary>
    private void Citizenship_OnCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if (!e.Value)
            return;
        _viewModel.CitizenshipSelected = sender == ForeignRadio ? 1 : 0;
        _viewModel.CitizenSelected = true;
        _viewModel.ShowServices = true;
        _viewModel.CheckButtonContinue();
    }
}
