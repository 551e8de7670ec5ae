/*
 * Builds the page's controls, sets the signature list's item template in code, then binds the
 * given view model.
 */
namespace ZALREVIA.Profile.Views.SecureSettings;

public partial class ElectronicSignaturePage : ContentPage
{
    public ElectronicSignaturePage(ViewModels.SecureSettings.ElectronicSignatureViewModel viewModel)
    {
        InitializeComponent();
        // Must follow InitializeComponent, which assigns the SignaturesList field; before it, that
        // field is null.
        SignaturesList.ItemTemplate = new DataTemplate(new SignatureItemTemplate().LoadDataTemplate);
        BindingContext = viewModel;
    }
}
