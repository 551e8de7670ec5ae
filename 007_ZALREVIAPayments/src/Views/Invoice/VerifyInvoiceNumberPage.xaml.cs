/*
 * Code-behind for an invoice-number entry page that pushes each edit into the shared view model,
 * enables the search button once the text qualifies, and clears earlier error flags.
 */
using CommunityToolkit.Maui.Core.Extensions;
using ZALREVIA.Payments.ViewModels.Auth;
using ZALREVIA.Payments.ViewModels.Invoice;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Payments.Views.Invoice;

public partial class VerifyInvoiceNumberPage : ContentPage
{
  private VerifyInvoiceViewModel _viewModel;

  public VerifyInvoiceNumberPage(VerifyInvoiceViewModel viewModel)
  {
    InitializeComponent();
    BindingContext = viewModel;
    this._viewModel = viewModel;
  }

  private void InvoiceEntry_Completed(object sender, EventArgs e)
  {
    var phoneNumber = ((Entry)sender).Text;
    // Pressing return only dismisses the keyboard.
    KeyboardHelper.HideKeyboard();
  }

  private void InvoiceEntry_TextChanged(object sender, TextChangedEventArgs e)
  {
    _viewModel.currentInvoice = e.NewTextValue;
    // Needs at least five characters and not only whitespace: "12345" enables search, "     " does
    // not.
    SearchButton.Clickable = e.NewTextValue.Length > 0 && e.NewTextValue.Trim().Length > 0 && e.NewTextValue.Length >= 5;
    // Any edit hides stale format and no-result messages.
    _viewModel.ShowWrongFormatError = false;
    _viewModel.ShowNoResultFound = false;
  }
}
