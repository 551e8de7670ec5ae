/*
 * Shows the confirmation screen after an ASP booking and offers three follow-ups: returning to the
 * main appointments page, opening all appointments, or adding the booked slot to the device
 * calendar. Navigation query values fill the bound properties, and OnAppearing refreshes the photo
 * from a stored file. AddToCalendar reads start, end and service name from AppointmentDataModel,
 * so ApplyQueryAttributes must have set it first.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.EAppointments.Model.Asp;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Plugin.Maui.CalendarStore;
using System.Diagnostics.CodeAnalysis;
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.ApplicationModel.Communication;
using System.Text.Json;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.EAppointments.ViewModels.Asp;

public partial class AspAppointmentSuccessfulViewModel : BaseViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty]
    private ImageSource photo;

    [ObservableProperty]
    private string userName;

    [ObservableProperty]
    private string userCode;

    [ObservableProperty]
    private AppointmentData appointmentDataModel;

    public AspAppointmentSuccessfulViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
        Photo = "photo_placeholder.png";
    }

    public void OnAppearing()
    {
        // Checked on every appearance, so a photo saved or deleted while the page was hidden shows
        // up when it returns.
        if (File.Exists(FilePaths.PhotoPath))
        {
            Photo = ImageSource.FromFile(FilePaths.PhotoPath);
        }
        else
        {
            Photo = "photo_placeholder.png";
        }
    }

    /// <summary>
    /// Each key is optional, and a missing one leaves the current value in place; a present value
    /// of the wrong type makes its cast throw InvalidCastException.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("user", out var user))
        { 
            var UserInfo = (UserDataModel)user;
            UserName = UserInfo.Name;
        }

        if(query.TryGetValue("code", out var code))
            UserCode = (string)code;

        if (query.TryGetValue("appointment", out var appointment))
            AppointmentDataModel = (AppointmentData)appointment;
    }

    [RelayCommand]
    public async Task Close()
    {
        var appStack = Shell.Current.Navigation.NavigationStack.ToArray();

        // Removes pages from the top down to index 1, keeping only the root page; with a four-page
        // stack it removes indices 3, 2 and 1 before navigating to the main page.
        for (int i = appStack.Length - 1; i > 0; i--)
        {
            Shell.Current.Navigation.RemovePage(appStack[i]);
        }
        await _navigationService.GoToAsync("EAppointmentsMainPage");
    }

    [RelayCommand]
    public async Task AddToCalendar()
    {
        var status = await Permissions.RequestAsync<Permissions.CalendarWrite>();

        // A denied permission ends the command silently, with no message to the user.
        if (status != PermissionStatus.Granted)
        {
            return;
        }

        var start = DateTimeOffset.Parse(AppointmentDataModel.Start).ToUniversalTime();
        var end = DateTimeOffset.Parse(AppointmentDataModel.End).ToUniversalTime();

        // Rebuilding from the UTC components drops seconds, e.g.
        // 09:30:45+02:00 becomes 07:30:00, then marked UTC below.
        var startUtc = new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0);
        var endUtc = new DateTime(end.Year, end.Month, end.Day, end.Hour, end.Minute, 0);

        // Marking the kind as UTC makes the DateTimeOffset values built next carry a zero offset
        // instead of the device's local offset.
        startUtc = DateTime.SpecifyKind(startUtc, DateTimeKind.Utc);
        endUtc = DateTime.SpecifyKind(endUtc, DateTimeKind.Utc);

        var utcTimeOffsetStart = new DateTimeOffset(startUtc);
        var utcTimeOffsetEnd = new DateTimeOffset(endUtc);

        var calendars = await CalendarStore.Default.GetCalendars();

        // Materializing once lets the checks and the selection below enumerate the same list.
        var calendarList = calendars as Calendar[] ?? calendars.ToArray();
        // Stops with an error toast when there are no calendars, the first entry is null, or every
        // calendar is read-only; otherwise the event goes into the first writable calendar.
        if (!calendarList.Any() || calendarList.First() is null || !calendarList.Any(cal => !cal.IsReadOnly))
        {
            var toastError = Toast.Make(Translations.BankAccountUpdateFailed, CommunityToolkit.Maui.Core.ToastDuration.Short, 14);
            await toastError.Show();
            return;
        }

        // Passes the booked service name, the fixed text "ASP" and an empty string, together with
        // the UTC start and end.
        var idCalendar = await CalendarStore.Default.CreateEvent(calendarList.First(cal => !cal.IsReadOnly).Id,
            AppointmentDataModel.Service.Name,
            "ASP",
            "",
            utcTimeOffsetStart,
            utcTimeOffsetEnd);

        // A null or empty event id gets no toast, so only a returned id is reported as success.
        if (!string.IsNullOrEmpty(idCalendar))
        {
            var toastError = Toast.Make(Translations.AddedSuccessfully, CommunityToolkit.Maui.Core.ToastDuration.Short, 14);
            await toastError.Show();
        }
    }

    [RelayCommand]
    public async Task SeeAllAppointments()
    {
        var appStack = Shell.Current.Navigation.NavigationStack.ToArray();

        for (int i = appStack.Length - 1; i > 0; i--)        
        {
            Shell.Current.Navigation.RemovePage(appStack[i]);
        }

        // Same stack trimming as Close, but the main page also receives open_appointments set to
        // true.
        var parameter = new Dictionary<string, object>() { { "open_appointments", true } };
        await _navigationService.GoToAsync("EAppointmentsMainPage", parameter);
    }
}
