/*
 * Runs the e-appointments hub. On appearance it either opens the sign-in sheet or, once per
 * instance, loads the institutions and then the combined appointment list. Selecting an
 * institution fetches its locations. Taps on a location or an appointment navigate to its page
 * with the object under "model", and the agency entry opens its own route. The page supplies the
 * tab switch and sign-in sheet callbacks, which must be set before the methods that call them run.
 * Query flags on returning navigation can switch to the appointments tab or reload the list.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EAppointments.Interfaces;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.EAppointments.ViewModels;

/// <summary>
/// The e-appointments hub: the institutions and their locations on the first tab, the user's
/// appointments with the institutions and with the public services agency on the second.
/// </summary>
public partial class MainPageViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly IAuthenticationService _authenticationService;
    private readonly EAppoinmentsMainAPIService _service = new();
    private readonly AspApiService _aspService = new();
    /// <summary>
    /// This is set once the first load starts, so later appearances of a signed-in user do not
    /// fetch again.
    /// </summary>
    private bool _loaded;

    public Action SelectSecondTab;
    public Func<Task> OpenAuthBottomSheetAction;
    public Func<Task> CloseAuthBottomSheetAction;

    [ObservableProperty] private bool isFirstSection = true;
    [ObservableProperty] private bool requestOtgoing;
    [ObservableProperty] private ObservableCollection<OrganisationModel> organisations = new();
    [ObservableProperty] private ObservableCollection<SubOrganisationModel> subOrganisations = new();
    [ObservableProperty] private ObservableCollection<IUserAppointment> appointments = new();
    [ObservableProperty] private bool showNoAppointments;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OrganisationIsSelected))]
    private OrganisationModel selectedOrganisation;

    /// <summary>
    /// This becomes false again when CloseOrganisation clears the selection.
    /// </summary>
    public bool OrganisationIsSelected => SelectedOrganisation != null;

    public MainPageViewModel(INavigationService navigationService, IAuthenticationService authenticationService)
    {
        _navigationService = navigationService;
        _authenticationService = authenticationService;
    }

    /// <summary>
    /// Offers the sign-in sheet to a user who is not signed in; otherwise loads the institutions
    /// and the user's appointments on the first appearance.
    /// </summary>
    public async Task CheckIfNotAuthShowPopup()
    {
        // Sign-in is checked on every call, before the loaded flag, so a signed-out user gets the
        // sheet each time.
        if (!await _authenticationService.IsAuthenticated())
        {
            await OpenAuthBottomSheetAction.Invoke();
            return;
        }
        if (_loaded)
            return;
        // The flag is raised before the awaits, so a call arriving while the first load is still
        // running returns at the check above instead of loading twice.
        _loaded = true;
        await LoadOrganisations();
        await LoadAppointments();
    }

    /// <summary>
    /// "open_appointments" (from a success page) shows the second tab; "reloadList" (after a
    /// cancel) fetches the appointments again. The query is cleared so that Shell does not apply it
    /// a second time.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("open_appointments", out var open) && (bool)open)
            SelectSecondTab?.Invoke();
        if (query.TryGetValue("reloadList", out var reload) && (bool)reload)
            _ = LoadAppointments();
        query.Clear();
    }

    private async Task LoadOrganisations()
    {
        RequestOtgoing = true;
        var result = await _service.GetOrganizations();
        Organisations = new ObservableCollection<OrganisationModel>(result?.data ?? new());
        RequestOtgoing = false;
    }

    /// <summary>
    /// Both services' bookings in one list; a service that fails adds nothing.
    /// </summary>
    private async Task LoadAppointments()
    {
        RequestOtgoing = true;
        var list = new List<IUserAppointment>();
        var appointments = await _service.GetMyAppointments();
        // Institution bookings go in first and agency bookings after them. For example, 2 and 1
        // bookings give three items in that order, and ShowNoAppointments is false.
        if (appointments?.data != null)
            list.AddRange(appointments.data);
        var aspAppointments = await _aspService.GetMyAspAppointments();
        if (aspAppointments?.data != null)
            list.AddRange(aspAppointments.data);
        Appointments = new ObservableCollection<IUserAppointment>(list);
        ShowNoAppointments = list.Count == 0;
        RequestOtgoing = false;
    }

    [RelayCommand]
    private void FirstSectionSelected() => IsFirstSection = true;

    [RelayCommand]
    private void SecondSectionSelected() => IsFirstSection = false;

    [RelayCommand]
    private async Task SelectOrganisation(OrganisationModel organisation)
    {
        SelectedOrganisation = organisation;
        // The list is emptied before the fetch so the previous institution's locations are not
        // shown while the new ones load. A null result or null Items leaves it empty.
        SubOrganisations = new ObservableCollection<SubOrganisationModel>();
        RequestOtgoing = true;
        var result = await _service.GetSubOrganizations(organisation.Id);
        SubOrganisations = new ObservableCollection<SubOrganisationModel>(result?.data?.Items ?? new());
        RequestOtgoing = false;
    }

    [RelayCommand]
    private void CloseOrganisation() => SelectedOrganisation = null;

    [RelayCommand]
    private async Task OpenSubOrganisation(SubOrganisationModel subOrganisation)
    {
        await _navigationService.GoToAsync("OrganisationDetailsPage", new Dictionary<string, object> { { "model", subOrganisation } }, true);
    }

    [RelayCommand]
    private async Task OpenAsp()
    {
        await _navigationService.GoToAsync("AspServiceOptions", true);
    }

    [RelayCommand]
    private async Task OpenAppointment(IUserAppointment appointment)
    {
        await _navigationService.GoToAsync("AppointmentsDetailsPage", new Dictionary<string, object> { { "model", appointment } }, true);
    }

    [RelayCommand]
    private async Task Authenticate()
    {
        var (status, _) = await _authenticationService.Authenticate();
        // The sheet is closed whether or not sign-in succeeded. On success the check runs again,
        // which loads the data if this instance has not loaded it yet.
        await CloseAuthBottomSheetAction.Invoke();
        if (status)
            await CheckIfNotAuthShowPopup();
    }

    [RelayCommand]
    private async Task Back()
    {
        await _navigationService.GoBackAsync();
    }
}
