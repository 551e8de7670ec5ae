using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.MyData.Src.Utils;
using ZALREVIA.Payments.Network;
using ZALREVIA.Profile.Models;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Profile.ViewModels;

/// <summary>
/// The Profile tab: who is signed in and in which role (the person or one of the companies kept in
/// company_data), and the way to the profile's pages. The page opens and closes its sheets through
/// the four actions.
/// </summary>
public partial class ProfileViewModel : BaseViewModel
{
    /// <summary>
    /// Pages that only show the signed-in citizen's data; the others open for anyone.
    /// </summary>
    static readonly string[] PagesNeedingSignIn = { "NotificationsPage", "MyContactsPage", "MyCardsPage" };

    private readonly INavigationService _navigationService;
    private readonly IAuthenticationService _authenticationService;
    private readonly IEnumerable<ICleanupService> _cleanupServices;
    private readonly SecurityService _securityService = new();

    public Action OpenAuthBottomSheet;
    public Action CloseAuthBottomSheet;
    public Action OpenRolesBottomSheet;
    public Action CloseRolesBottomSheet;

    [ObservableProperty] private bool isAuthenticated;
    [ObservableProperty] private string fullName;
    [ObservableProperty] private RoleModel currentRole;
    [ObservableProperty] private bool hasCompany;

    public ObservableCollection<RoleModel> Roles { get; } = new();

    public ProfileViewModel(INavigationService navigationService, IAuthenticationService authenticationService, IEnumerable<ICleanupService> cleanupServices)
    {
        _navigationService = navigationService;
        _authenticationService = authenticationService;
        _cleanupServices = cleanupServices;
    }

    /// <summary>
    /// Reads the signed-in citizen and the roles again, as a sign-in, sign-out or role switch may
    /// have happened elsewhere.
    /// </summary>
    public async Task OnAppearing()
    {
        IsAuthenticated = await _authenticationService.IsAuthenticated();
        FullName = $"{await SecureStorage.GetAsync("firstName")} {await SecureStorage.GetAsync("lastName")}".Trim();
        Roles.Clear();
        if (IsAuthenticated)
        {
            Roles.Add(new RoleModel { Name = FullName, Idno = await SecureStorage.GetAsync("nameIdentifier") });
            // company_data holds "name+idno" entries joined by commas; the IDNO is the last part.
            var companies = await SecureStorage.GetAsync("company_data");
            foreach (var parts in (companies ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split('+')))
                if (parts.Length > 1)
                    Roles.Add(new RoleModel { Name = string.Join(" ", parts[..^1]), Idno = parts[^1], IsLegal = true });
        }
        var selected = Preferences.Get("selected_role_juridical", false) ? await SecureStorage.GetAsync("selected_role") : null;
        CurrentRole = Roles.FirstOrDefault(r => r.IsLegal && r.Idno == selected) ?? Roles.FirstOrDefault();
        HasCompany = Roles.Count > 1;
    }

    [RelayCommand]
    async Task OpenPage(string route)
    {
        if (PagesNeedingSignIn.Contains(route) && !await _authenticationService.IsAuthenticated())
            OpenAuthBottomSheet();
        else
            await _navigationService.GoToAsync(route, true);
    }

    [RelayCommand]
    void OpenAuth() => OpenAuthBottomSheet();

    [RelayCommand]
    void OpenRoles() => OpenRolesBottomSheet();

    /// <summary>
    /// Trades the refresh token for an access token of the chosen role and keeps the role where
    /// the other parts read it; a refused switch leaves the role as it was.
    /// </summary>
    [RelayCommand]
    async Task SelectRole(RoleModel role)
    {
        var result = await _securityService.TryChangeRole(role.Idno, role.IsLegal);
        if (!string.IsNullOrEmpty(result?.data))
        {
            await SecureStorage.SetAsync("access_token", result.data);
            Preferences.Set("selected_role_juridical", role.IsLegal);
            if (role.IsLegal)
            {
                await SecureStorage.SetAsync("selected_role", role.Idno);
                Preferences.Set("company_name", role.Name);
            }
            else
            {
                SecureStorage.Remove("selected_role");
                Preferences.Remove("company_name");
            }
        }
        CloseRolesBottomSheet();
        await OnAppearing();
    }

    [RelayCommand]
    async Task Authenticate()
    {
        var authSuccess = await _authenticationService.Authenticate();
        CloseAuthBottomSheet();
        if (authSuccess.Item1 && string.IsNullOrEmpty(await SecureStorage.GetAsync("pinHash")))
            await _navigationService.GoToAsync("//RegisterPinPage", true);
        await OnAppearing();
    }

    /// <summary>
    /// Forgets the signed-in citizen on this phone, as the app does at start when no PIN guards
    /// the session; there is no sign-out call to the server.
    /// </summary>
    [RelayCommand]
    async Task LogOut()
    {
        MyDataSummary.ClearData();
        foreach (var key in new[] { "company_data", "selected_role", "access_token", "refresh_token", "nameIdentifier", "firstName", "lastName" })
            SecureStorage.Remove(key);
        Preferences.Remove("selected_role_juridical");
        Preferences.Remove("has_company");
        Preferences.Remove("company_name");
        foreach (var cleanupService in _cleanupServices)
            await cleanupService.CleanUpAsync();
        await OnAppearing();
    }

    /// <summary>
    /// The back button on the Profile tab goes to the dashboard.
    /// </summary>
    public async void Close() => await _navigationService.GoToAsync("//DashboardPage", true);
}
