using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.ViewModels.Forms;

namespace ZALREVIA.Payments.Views.Forms;

public partial class FormInvoicePage : ContentPage
{
    public FormInvoicePage(FormInvoiceViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The view model reads the "save as template" choice when the invoice is paid.
        DataStorageSingleton.Instance.Put("SaveAsTemplate", false);
    }

    void SaveAsTemplate_CheckedChanged(object sender, CheckedChangedEventArgs e) =>
        DataStorageSingleton.Instance.Put("SaveAsTemplate", e.Value);
}
