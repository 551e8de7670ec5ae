using ZALREVIA.Payments.ViewModels.Invoice;

namespace ZALREVIA.Payments.Views.Invoice;

public partial class InvoiceDetailsPage : ContentPage
{
    public InvoiceDetailsPage(InvoiceDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    /// <summary>
    /// The system back button closes the page as the title bar's does.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        ((InvoiceDetailsViewModel)BindingContext).BackCommand.Execute(null);
        return true;
    }
}
