using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EHealth.Services;
using ZALREVIA.MyData.Src.ApiServices;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.EHealth.ViewModels;

/// <summary>
/// The user's health page: insurance status, family doctor and the children's health cards.
/// Signed out, it asks to sign in first.
/// </summary>
public partial class MainEHealthViewModel : BaseViewModel
{
    private readonly INavigationService _navigationService;
    private readonly IAuthenticationService _authenticationService;
    private readonly InsuranceService _insuranceService = new InsuranceService();
    private readonly ChildrensService _childrensService = new ChildrensService();

    /// <summary>
    /// Set by the page: they draw the children's cards, open or close the sign-in sheet and put the
    /// insurance block in one of its three states.
    /// </summary>
    public Action<List<ChildrenModel>> ShowChildrenData;
    public Func<Task> OpenAuthBottomSheetAction;
    public Func<Task> CloseAuthBottomSheetAction;
    public Action SetInsuredStatusAction;
    public Action SetUninsuredStatusAction;
    public Action SetUnknownPolicyStatusAction;

    [ObservableProperty] private string fullName;
    [ObservableProperty] private string idnp;
    [ObservableProperty] private string doctorName;
    [ObservableProperty] private string institutionName;
    [ObservableProperty] private bool hasChildren;

    public MainEHealthViewModel(INavigationService navigationService, IAuthenticationService authenticationService)
    {
        _navigationService = navigationService;
        _authenticationService = authenticationService;
    }

    [RelayCommand]
    private async Task Loaded()
    {
        if (!await _authenticationService.IsAuthenticated())
        {
            await OpenAuthBottomSheetAction();
            return;
        }
        await LoadData();
    }

    [RelayCommand]
    private async Task Authenticate()
    {
        var (status, _) = await _authenticationService.Authenticate();
        await CloseAuthBottomSheetAction();
        if (status)
        {
            await LoadData();
        }
    }

    /// <summary>
    /// The insurance register answers insured, uninsured or nothing (unknown, also when the request
    /// fails); the children come with their family doctor and vaccine doses.
    /// </summary>
    private async Task LoadData()
    {
        IsBusy = true;
        FullName = $"{await SecureStorage.GetAsync("firstName")} {await SecureStorage.GetAsync("lastName")}".Trim();
        Idnp = await SecureStorage.GetAsync("nameIdentifier");

        var insurance = (await _insuranceService.GetInsuranceStatus())?.data;
        DoctorName = insurance?.FamilyDoctor?.DoctorName ?? "";
        InstitutionName = insurance?.FamilyDoctor?.InstitutionName ?? "";
        switch (insurance?.Insured)
        {
            case true:
                SetInsuredStatusAction();
                break;
            case false:
                SetUninsuredStatusAction();
                break;
            default:
                SetUnknownPolicyStatusAction();
                break;
        }

        var children = (await _childrensService.GetChildrensList())?.Data ?? new List<ChildrenModel>();
        HasChildren = children.Count > 0;
        ShowChildrenData(children);
        IsBusy = false;
    }

    /// <summary>
    /// The parameter is the tapped child's list of doses.
    /// </summary>
    [RelayCommand]
    private async Task ChildVaccinesTapped(object vaccines)
    {
        await _navigationService.GoToAsync("VaccinesPage", new Dictionary<string, object>
        {
            { "vaccines", vaccines },
        }, true);
    }

    [RelayCommand]
    public async Task Close()
    {
        await _navigationService.GoBackAsync(1, true);
    }
}
