using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.MPower;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.ViewModels;
using ZALREVIA.MPower.Views;
using ZALREVIA.Payments;
using ZALREVIA.Phone;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Tests.Infrastructure;
using Xunit;
using static ZALREVIA.Tests.Shared.SharedApp;

namespace ZALREVIA.Tests.MPower;

/// <summary>
/// The MPower part as the app joins it (AddSharedModule, AddPaymentsModule, AddMPowerModule, its
/// routes and the EPowerMainPage shell item), on the phone stand-in, against the backend stand-in,
/// with the citizen signed in.
/// </summary>
public sealed class MPowerApp
{
    public PhoneHost Phone { get; }
    public Shell Shell => (Shell)Phone.Window.Page;
    public (string ReturnUrl, bool UseHandlers) Scanned { get; private set; }

    public MPowerApp(BackendFixture backend)
    {
        MPowerShellRoutes.RegisterRoutes();
        Phone = Start<TestApp>(backend, builder =>
        {
            builder.Configuration.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["MSignUrl"] = backend.BaseUrl + "/msign/sign/",
                ["ZalreviaEPowerCallbackUrl"] = backend.BaseUrl + "/callback/epower",
            });
            builder.AddPaymentsModule();
            builder.AddMPowerModule();
            builder.Services.AddSingleton<IQrService>(new Scanner(this));
        });
    }

    public T Get<T>() => Phone.MauiApp.Services.GetRequiredService<T>();

    public Task SignIn() => Ui(async () => Assert.True((await Get<IAuthenticationService>().Authenticate()).Item1));

    public Page Page => Shell.CurrentPage;

    /// <summary>
    /// Waits for the page of the given type to be shown and returns its view model.
    /// </summary>
    public async Task<T> Shown<T>(Type page)
    {
        await Until(() => Page?.GetType() == page);
        return (T)Page.BindingContext;
    }

    /// <summary>
    /// Opens the part's main page as the dashboard tile does and waits for its list.
    /// </summary>
    public async Task<EPowerMainViewModel> OpenMain()
    {
        Phone.Go("//EPowerMainPage");
        var vm = await Shown<EPowerMainViewModel>(typeof(EPowerMainPage));
        await Until(() => vm.Powers.Count > 0 && !vm.IsBusy);
        return vm;
    }

    /// <summary>
    /// Opens the power with the given code from the main page's list, paging through it as the
    /// user scrolls, and returns the view model of the page it leads to.
    /// </summary>
    public Task<T> Open<T>(string code, Type page, bool received = false) => Open<T>(p => p.Code == code, page, received);

    public async Task<T> Open<T>(Func<PowerModel, bool> which, Type page, bool received = false)
    {
        var main = await OpenMain();
        PowerModel power = null;
        await Ui(async () =>
        {
            if (received)
                main.SecondSectionSelectedCommand.Execute(null);
            while ((power = main.Powers.FirstOrDefault(which)) == null)
                main.LoadMoreCommand.Execute(null);
            await main.ItemSelectedCommand.ExecuteAsync(power);
        });
        return await Shown<T>(page);
    }

    /// <summary>
    /// On the MSign page that SignActionPage's web view shows, taps Semnează (or Anulează) as the user does.
    /// </summary>
    public async Task SignOnMSign(bool confirm = true)
    {
        var choice = confirm ? "Semnează" : "Anulează";
        await Shown<SignActionViewModel>(typeof(SignActionPage));
        await Until(() => Phone.Render().Contains($"<{choice}>"));
        Phone.Tap(choice);
    }

    class TestApp : Application
    {
        public TestApp()
        {
            foreach (var key in new[] { "HumanBlack", "HumanWhite", "Gray_828282", "Gray0", "PayGreen", "LGray1", "Red_F03A3A", "Gray600",
                         "SecondaryBackgroundDark", "Red", "MGray2", "MGray1", "LightGray", "White_FDFDFD", "WarningRed", "SuccessGreen", "PurpleMain",
                         "PayGreenDark", "MGray0Dark", "DarkGray1", "BottomSheetBackgroundLight", "BottomSheetBackgroundDark", "LGray3", "Transparent", "LGray0" })
                Resources[key] = Colors.Gray;
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            var shell = new Shell();
            foreach (var route in new[] { "DashboardPage", "RegisterPinPage" })
                shell.Items.Add(new ShellContent { Route = route, ContentTemplate = new DataTemplate(typeof(ContentPage)) });
            shell.Items.Add(new ShellItem { Route = "EPowerMainPage", Items = { new ShellContent { ContentTemplate = new DataTemplate(typeof(EPowerMainPage)) } } });
            return new Window(shell);
        }
    }

    /// <summary>
    /// The scanner that the app opens: it remembers where it was asked to return, and whether the QR handlers were to take the text.
    /// </summary>
    class Scanner(MPowerApp app) : IQrService
    {
        public Task<bool> OpenScanner(string returnUrl = null, bool useHandlers = true)
        {
            app.Scanned = (returnUrl, useHandlers);
            return Task.FromResult(true);
        }
    }
}
