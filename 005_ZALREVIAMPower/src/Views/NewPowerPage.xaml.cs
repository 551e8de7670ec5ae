/*
 * Hosts the wizard's first step, with the injected NewPowerViewModel as binding context.
 */
using ZALREVIA.MPower.ViewModels;

namespace ZALREVIA.MPower.Views;

public partial class NewPowerPage : ContentPage
{
    public NewPowerPage(NewPowerViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
