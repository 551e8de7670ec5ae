using ZALREVIA.EAppointments.ViewModels.Asp;

namespace ZALREVIA.EAppointments.Views.Asp;

/// <summary>
/// First step of a booking with the public services agency (route "AspServiceOptions").
/// </summary>
public partial class AspServiceOptions : ContentPage
{
    private readonly AspServiceOptionsViewModel _viewModel;

    public AspServiceOptions(AspServiceOptionsViewModel viewModel)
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
