using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using ZALREVIA.Payments.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Payments.ViewModels.Forms;

/// <summary>
/// A service's first page: what it is and who receives the money. Completing it asks a signed-out
/// user to sign in, then opens the form (the several-payee form for a multiline service).
/// </summary>
public partial class FormsInitialViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly IAuthenticationService _authenticationService;
    private readonly IServiceProvider _services;

    public Func<Task> OpenAuthBottomSheetAction;
    public Func<Task> CloseAuthBottomSheetAction;

    [ObservableProperty]
    public ServiceModel service;

    public FormsInitialViewModel(INavigationService navigationService, IAuthenticationService authenticationService, IServiceProvider services)
    {
        _navigationService = navigationService;
        _authenticationService = authenticationService;
        _services = services;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("Service"))
            Service = (ServiceModel)query["Service"];
    }

    [RelayCommand]
    public async Task GoToFormStepPage()
    {
        if (!await _authenticationService.IsAuthenticated())
        {
            await OpenAuthBottomSheetAction();
            return;
        }
        await _navigationService.GoToAsync(Service.EnableMultilineOrder ? "FormStepMoreBenefeciaresPage" : "FormStepPage",
            new Dictionary<string, object> { { "Service", Service } });
    }

    [RelayCommand]
    public async Task Authenticate()
    {
        IsBusy = true;
        var result = await _authenticationService.Authenticate();
        IsBusy = false;
        if (!result.Item1)
            return;
        await CloseAuthBottomSheetAction();
        await GoToFormStepPage();
    }

    /// <summary>
    /// Opens the camera (the app's QR service); a payment code read there opens its invoice.
    /// </summary>
    [RelayCommand]
    public async Task ScanQrCode() => await _services.GetRequiredService<IQrService>().OpenScanner();

    [RelayCommand]
    public async Task Back() => await _navigationService.GoBackAsync(1, true);
}
