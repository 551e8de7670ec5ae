using ZALREVIA.Payments.ViewModels.Forms;
using ZALREVIA.Shared.Views;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Payments.Views.Forms;

public partial class FormStepMoreBenefeciaresPage : ContentPage
{
    public FormStepMoreBenefeciaresPage()
    {
        // Builds the XAML tree; named elements stay null until this runs.
        InitializeComponent();
    }
}
