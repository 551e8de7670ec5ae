using ZALREVIA.Payments.ViewModels.Forms;
using ZALREVIA.Shared.Views;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Payments.Views.Forms;

public partial class FormStepMoreBenefeciaresPage : ContentPage
{
    public FormStepMoreBenefeciaresPage(FormStepMoreBenefeciaresViewModel viewModel)
    {
        // Builds the XAML tree; named elements stay null until this runs.
        InitializeComponent();
        BindingContext = viewModel;
        // Each payee's row (name, edit icon, amount) is built in code.
        BeneficiariesCollection.ItemTemplate = new DataTemplate(LoadBeneficiaryTemplate);
        // Back from the payee list or the amount dialog, the view model takes what they handed back.
        Appearing += async (s, e) => await viewModel.OnPageAppearing();
    }
}
