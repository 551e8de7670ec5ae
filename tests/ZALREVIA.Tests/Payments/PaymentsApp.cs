using CommunityToolkit.Maui;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.Payments;
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.ViewModels.PaymentProcess;
using ZALREVIA.Phone;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.Payments;

/// <summary>
/// The Payments part as the app joins it (AddSharedModule and AddPaymentsModule on a MAUI builder,
/// its routes, the Payments tab and Core's colours), started on the phone stand-in with fresh
/// storage and a signed-in citizen, against the backend stand-in.
/// </summary>
public sealed class PaymentsApp
{
    public PhoneHost Phone { get; }
    public Shell Shell => (Shell)Phone.Window.Page;
    public string CallbackUrl { get; }

    public PaymentsApp(BackendFixture backend, bool signIn = true)
    {
        CallbackUrl = backend.BaseUrl + "/callback/payment";
        PaymentsShellRoutes.RegisterRoutes();
        Phone = Start<TestApp>(backend, builder =>
        {
            builder.UseMauiCommunityToolkit();
            builder.Configuration.AddInMemoryCollection(new Dictionary<string, string> { ["ZalreviaPaymentCallbackUrl"] = CallbackUrl });
            builder.AddPaymentsModule();
        });
        if (signIn)
            Assert.True(Get<IAuthenticationService>().Authenticate().GetAwaiter().GetResult().Item1);
    }

    public T Get<T>() => Phone.MauiApp.Services.GetRequiredService<T>();

    public string Location => Shell.CurrentState.Location.ToString();

    /// <summary>
    /// The page on top, and its view model.
    /// </summary>
    public Page Page => Shell.Navigation.ModalStack.LastOrDefault() ?? Shell.CurrentPage;

    public T ViewModel<T>() where T : class => Page?.BindingContext as T;

    /// <summary>
    /// A new invoice of the amount (a passport fee unless said), opened for payment as the form's
    /// summary opens it.
    /// </summary>
    public async Task<PaymentProcessMainViewModel> NewInvoiceToPay(decimal amount, string customerType = "1", string serviceId = "PAS01", string payee = "ASP-PAS")
    {
        await Ui(() => Shell.GoToAsync("//PaymentsMainPage/FormInvoicePage", new Dictionary<string, object>
        {
            { "Beneficiaries", new List<BeneficiaryAmount> { new() { Beneficiary = new() { Key = payee }, Amount = amount } } },
            { "Steps", 2 },
            { "Service", new ServiceModel { ServiceID = serviceId, Name = new() { Romanian = "Taxa pentru eliberarea pașaportului" }, ServiceProviderName = new() { Romanian = "Agenția Servicii Publice" } } },
            { "Properties", new List<Prop> { new() { Type = "CustomerType", Name = "CustomerType", Value = customerType }, new() { Type = "CustomerName", Name = "CustomerName", Value = "Ion Popescu" } } }
        }));
        await Until(() => Page is ZALREVIA.Payments.Views.Forms.FormInvoicePage);
        Phone.Render();
        Phone.Tap(Translations.PayNow);
        return ViewModel<PaymentProcessMainViewModel>();
    }

    class TestApp : Application
    {
        public TestApp() => AddCoreColors(Resources);

        protected override Window CreateWindow(IActivationState activationState)
        {
            var shell = new Shell();
            shell.Items.Add(new ShellContent { Route = "DashboardPage", ContentTemplate = new DataTemplate(typeof(ContentPage)) });
            shell.Items.Add(new ShellContent { Route = "PaymentsMainPage", ContentTemplate = new DataTemplate(typeof(ZALREVIA.Payments.Views.PaymentsMainPage)) });
            return new Window(shell);
        }
    }
}
