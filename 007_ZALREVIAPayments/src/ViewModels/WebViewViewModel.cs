using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Payments.Enums;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels;

/// <summary>
/// A web page shown in the app: a bank's payment or 3-D Secure page, the MIA payment (opened in the
/// browser), or a link. When the bank sends the web view to the payment callback, the payment's
/// result is fetched on the invoice page.
/// </summary>
public partial class WebViewViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly InvoicesServices _invoicesServices = new InvoicesServices();

    [ObservableProperty]
    public string link;

    [ObservableProperty]
    public bool hideWebViewOnAndroid;

    public string TransactionId { get; private set; }
    public PaymentData PaymentData { get; private set; }
    public bool SaveCard { get; private set; }
    public bool UsingMia { get; private set; }
    public bool AddNewCard { get; private set; }

    public WebViewViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        Link = query.TryGetValue("link", out var link) ? (string)link : Link;
        Title = query.TryGetValue("title", out var title) ? (string)title : Title;
        TransactionId = query.TryGetValue("transactionId", out var transactionId) ? (string)transactionId : TransactionId;
        PaymentData = query.TryGetValue("paymentData", out var paymentData) ? (PaymentData)paymentData : PaymentData;
        SaveCard = query.TryGetValue("saveCard", out var saveCard) && (bool)saveCard;
        UsingMia = query.TryGetValue("usingMia", out var usingMia) && (bool)usingMia;
        AddNewCard = query.TryGetValue("addNewCard", out var addNewCard) && (bool)addNewCard;
        HideWebViewOnAndroid = UsingMia;
    }

    [RelayCommand]
    public async Task Back() => await _navigationService.GoBackAsync(1, true);

    /// <summary>
    /// A card added from the profile: back to the cards, which ask for its status.
    /// </summary>
    public async Task BackToProfile() => await _navigationService.GoBackAsync(new Dictionary<string, object> { { "return_from_callback", true } }, 1, true);

    /// <summary>
    /// The bank is done: the payment pages leave the stack and the invoice page asks for the result.
    /// </summary>
    public async Task PostStatus()
    {
        var pages = Shell.Current.Navigation.NavigationStack.ToArray();
        for (int i = pages.Length - 1; i > 0; i--)
            Shell.Current.Navigation.RemovePage(pages[i]);

        await _navigationService.GoToAsync("InvoiceDetailsPage", new Dictionary<string, object>
        {
            { "paymentData", PaymentData },
            { "transactionId", TransactionId },
            { "saveCard", SaveCard }
        });
    }

    /// <summary>
    /// Back from the bank's app after an MIA payment: once the invoice is paid, its result is shown.
    /// </summary>
    public async Task CheckInvoiceStatus()
    {
        var invoice = await _invoicesServices.GetInvoiceDetails(PaymentData.InvoiceId);
        if (invoice?.data?.Status == OrderStatus.Paid)
            await PostStatus();
    }
}
