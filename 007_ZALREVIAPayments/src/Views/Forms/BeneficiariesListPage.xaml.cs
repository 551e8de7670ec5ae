/*
 * Builds a MAUI page from its XAML layout and binds it to the beneficiaries view model passed into
 * its constructor.
 */
using ZALREVIA.Payments.Components;
using ZALREVIA.Payments.ViewModels.Forms;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace ZALREVIA.Payments.Views.Forms;

public partial class BeneficiariesListPage : ContentPage
{
    private readonly BeneficiariesViewModel? _viewModel;
    public BeneficiariesListPage(BeneficiariesViewModel viewModel)
    {
        InitializeComponent();

        // Bindings declared in the XAML resolve against this view model.
        BindingContext = viewModel;

        _viewModel = viewModel;
    }


}
