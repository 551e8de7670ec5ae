/*
 * Looks up an invoice by id through `InvoicesServices`. A null result or null data raises the
 * no-result flag; otherwise it navigates to "InvoiceDetailsPage" with the invoice id and the full
 * model. `SearchClicked` verifies whatever `currentInvoice` holds. A reflection helper reports
 * whether a dotted property path can be walked on an object.
 */
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Common;
using ZALREVIA.Payments.Models.Invoices;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.Invoice;

public partial class VerifyInvoiceViewModel : BaseViewModel
{
	private INavigationService _navigationService;
	private InvoicesServices _invoicesServices;

    [ObservableProperty]
    public bool showNoResultFound;

    [ObservableProperty]
    private bool showWrongFormatError;

    /// <summary>
    /// Id used by `SearchClicked`; starts empty and is passed to the lookup unchanged.
    /// </summary>
    public string currentInvoice;
	public VerifyInvoiceViewModel(INavigationService navigation)
	{
		_navigationService = navigation;
		_invoicesServices = new InvoicesServices();
        currentInvoice = "";
    }

    #region COMMANDS
    [RelayCommand]
    private async Task Back()
    {
        await _navigationService.GoBackAsync(levels: 1, animate: true);
    }

    [RelayCommand]
    private async Task VerifyInvoiceId(string invoiceId)
    {
        IsBusy = true;
        var result = await _invoicesServices.GetInvoiceDetails(invoiceId);
        // Busy is cleared before navigating, so no indicator shows during the page transition.
        IsBusy = false; 
        ShowNoResultFound = result == null || result.data == null;
        if (!ShowNoResultFound)
        {
            // The details page receives both the id and the whole invoice model under these keys.
            Dictionary<string,object?> parameters = new Dictionary<string,object?>
            {
                {"invoiceID", result.data.InvoiceID },
                {"verifyInvoiceModel", result.data}
            };

            await _navigationService.GoToAsync("InvoiceDetailsPage", parameters, animate: true);
        }
    }

    [RelayCommand]
    private async Task SearchClicked()
    {
        await VerifyInvoiceId(currentInvoice);
    }

    #endregion

    #region UTILS
    /// <summary>
    /// Walks a path like "data.InvoiceID" one property at a time. It returns false if a property is
    /// missing or an intermediate value is null. It returns true even when the last value is null.
    /// </summary>
    public bool GetPropValue(object obj, string name)
    {
        foreach (var part in name.Split('.'))
        {
            if (obj == null) { return false; }

            var info = obj.GetType().GetProperty(part);
            if (info == null) { return false; }

            obj = info.GetValue(obj, null);
        }
        return true;
    }
    #endregion
}
