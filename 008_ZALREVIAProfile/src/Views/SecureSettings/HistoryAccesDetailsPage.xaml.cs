/*
 * Shows one access-history entry, bound to the injected HistoryAccessDetailsViewModel.
 */
using ZALREVIA.Profile.ViewModels.SecureSettings;

namespace ZALREVIA.Profile.Views.SecureSettings;

public partial class HistoryAccesDetailsPage : ContentPage
{
    public HistoryAccesDetailsPage(HistoryAccessDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
