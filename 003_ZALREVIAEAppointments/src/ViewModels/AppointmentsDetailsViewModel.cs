/*
 * View model for an appointment details page. Shell navigation passes the appointment in under the
 * "model" key, and the page's commands then act on it: copy its address, cancel it, open it in
 * maps, add it to the device calendar, or go back. Two appointment kinds are handled.
 * MyAppointmentModel goes through EAppoinmentsMainAPIService, AppointmentSearchResponse goes
 * through AspApiService, and any other IUserAppointment is silently ignored by the cancel and
 * calendar commands. ApplyQueryAttributes must set Model before any command runs, since every
 * command except Back dereferences it.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Plugin.Maui.CalendarStore;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using ZALREVIA.EAppointments.Interfaces;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.EAppointments.Model.Asp;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices.Sensors;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using ApplicationDataTransfer = Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard;
using System.Threading.Tasks;

namespace ZALREVIA.EAppointments.ViewModels;

public partial class AppointmentsDetailsViewModel : BaseViewModel, IQueryAttributable
{
    #region Private Fields
    private readonly INavigationService _navigationService;
    /// <summary>
    /// One service instance per view model, used only for cancelling MyAppointmentModel entries.
    /// </summary>
    private EAppoinmentsMainAPIService _service = new();
    /// <summary>
    /// Cancels AppointmentSearchResponse entries, the second appointment kind.
    /// </summary>
    private AspApiService _aspService = new();
    #endregion

    #region Observable Properties
    /// <summary>
    /// The source generator creates a public Model property that raises change notifications; the
    /// commands read this value.
    /// </summary>
    [ObservableProperty] private IUserAppointment model;
    /// <summary>
    /// Set true while a cancel request is in flight, so the page can show progress.
    /// </summary>
    [ObservableProperty] private bool requestOtgoing;
    [ObservableProperty] private string locationText = Translations.ShowLocation;
    [ObservableProperty] private string addCalendartext = Translations.AddToCalendar;
    #endregion

    #region Commands - Relay Commands   
    [RelayCommand]
    private async Task CopyToClipboard(string text)
    {
        // Copies the appointment's own location address, then confirms with a short toast.
        await ApplicationDataTransfer.Default.SetTextAsync(Model.LocationAddress);
        var cancellationTokenSource = new CancellationTokenSource();
        var toast = Toast.Make(Translations.Copied + "!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14);
        await toast.Show(cancellationTokenSource.Token);
    }
    [RelayCommand]
    private async Task CancelAppointment()
    {
        RequestOtgoing = true;
        // Picks the backend by the appointment's runtime type, because each kind is cancelled
        // through a different service.
        switch (this.model)
        {
            case MyAppointmentModel appointment:
                if (await _service.CancelAppointment(this.Model.UniqueId))
                {
                    // After a successful cancel, reloadList=true is handed back to the previous
                    // page along with the navigation. A failed cancel stays on this page with no
                    // message.
                    var param = new Dictionary<string, object>() { { "reloadList", true } };
                    await _navigationService.GoBackAsync(param, 1);
                }
                break;
            case AppointmentSearchResponse aspAppointment:
                if (await _aspService.CancelAppointment(this.Model.UniqueId))
                {
                    var param = new Dictionary<string, object>() { { "reloadList", true } };
                    await _navigationService.GoBackAsync(param, 1);
                }
                break;
            default:
                break;
        }
        // Reached after either branch, and also when the type matches no case.
        RequestOtgoing = false;
    }
    [RelayCommand]
    public async Task ShowLocation()
    {
        // A missing address and the placeholder "-" are treated alike, so a toast appears instead
        // of an empty map search.
        if (string.IsNullOrEmpty(Model.LocationAddress) || string.Equals(Model.LocationAddress, "-"))
        {
            var cancellationTokenSource = new CancellationTokenSource();
            var toast = Toast.Make("Location cannot be show!", CommunityToolkit.Maui.Core.ToastDuration.Short, 14);
            await toast.Show(cancellationTokenSource.Token);
            return;
        }
        // Only Locality is filled, so the maps app is given the whole address as a single locality
        // string.
        var placemark = new Placemark
        {
            Locality = Model.LocationAddress            
        };
        var options = new MapLaunchOptions();
        try
        {
            // Open the placemark
            await PlacemarkExtensions.OpenMapsAsync(placemark, options);
        }
        catch (Exception ex)
        {
            // A missing maps app or an unresolvable placemark is only logged, and the user sees no
            // message.
            Logg.Log($"No map application available to open or placemark can not be located :{ex.Message}");
        }
    }


    [RelayCommand]
    public async Task AddToCalendar()
    {
        // Dispatches to the calendar method that matches how each appointment kind stores its
        // times.
        switch (this.Model)
        {
            case MyAppointmentModel appointment:
                await this.AddToCalendarMyAppointment(appointment);
                break;
            case AppointmentSearchResponse aspAppointment:
                await AddToCalendarMyAspAppointment(aspAppointment);
                break;
            default:
                break;
        }
    }
    public async Task AddToCalendarMyAppointment(MyAppointmentModel model)
    {
        // Both calendar methods stop without any message when write permission is refused.
        var status = await Permissions.RequestAsync<Permissions.CalendarWrite>();
        if (status != PermissionStatus.Granted)
        {
            return;
        }

        var startDateTime = model.Slot.Start;
        var endDateTime = model.Slot.End;
        // The seconds are dropped, so 09:30:45 becomes 09:30:00. The new DateTime has Unspecified
        // kind until the next step.
        var resultStart = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, startDateTime.Hour, startDateTime.Minute, 0);
        var resultEnd = new DateTime(endDateTime.Year, endDateTime.Month, endDateTime.Day, endDateTime.Hour, endDateTime.Minute, 0);
        // The wall-clock value is stamped as local time, so a slot of 09:30 keeps the device's
        // local offset when converted to DateTimeOffset.
        resultStart = DateTime.SpecifyKind(resultStart, DateTimeKind.Local);
        resultEnd = DateTime.SpecifyKind(resultEnd, DateTimeKind.Local);
        DateTimeOffset utcTimeOffsetStart = resultStart;
        DateTimeOffset utcTimeOffsetEnd = resultEnd;
        var calendars = await CalendarStore.Default.GetCalendars();
        // Reuses the result when it is already an array. Otherwise it is enumerated once, so the
        // checks and the First calls below all read the same list.
        var calendarList = calendars as Calendar[] ?? calendars.ToArray();
        // Stops with a failure toast when there are no calendars, the first entry is null, or no
        // calendar is writable.
        if (calendarList.Length == 0 || calendarList.First() == null || calendarList.All(cal => cal.IsReadOnly))
        {
            var toastFailed = Toast.Make(Translations.BankAccountUpdateFailed, CommunityToolkit.Maui.Core.ToastDuration.Short, 14);
            await toastFailed.Show();
            return;
        }
        // The event goes into the first calendar that is not read-only. The check above returns
        // early when the list is empty or every calendar is read-only.
        var eventId = await CalendarStore
            .Default
            .CreateEvent(calendarList.First(cal => !cal.IsReadOnly)!.Id!, model.TranslatedCalendarName!, "", "", utcTimeOffsetStart, utcTimeOffsetEnd, false);
        // An empty event id counts as not created, and then no toast is shown.
        if (!string.IsNullOrEmpty(eventId))
        {
            var toast = Toast.Make(Translations.AddedSuccessfully, CommunityToolkit.Maui.Core.ToastDuration.Short, 14);
            await toast.Show();
        }
        return;
    }
    public async Task AddToCalendarMyAspAppointment(AppointmentSearchResponse model)
    {
        var status = await Permissions.RequestAsync<Permissions.CalendarWrite>();
        if (status != PermissionStatus.Granted)
        {
            return;
        }
        // DateTimeOffset.Parse throws FormatException on a malformed Start or End, and nothing
        // here catches it. Only the hour and minute of the parsed value are kept, and its offset
        // is carried over to the event times below.
        DateTimeOffset startDateTime = DateTimeOffset.Parse(model.Start);
        DateTimeOffset endDateTime = DateTimeOffset.Parse(model.End);
        // A Start of 09:30:45 at +02:00 yields 09:30:00 here.
        var resultStart = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, startDateTime.Hour, startDateTime.Minute, 0);
        var resultEnd = new DateTime(endDateTime.Year, endDateTime.Month, endDateTime.Day, endDateTime.Hour, endDateTime.Minute, 0);
        // The kind must be Unspecified. The DateTimeOffset constructor throws ArgumentException
        // for a Local DateTime whose offset differs from the given one.
        resultStart = DateTime.SpecifyKind(resultStart, DateTimeKind.Unspecified);
        resultEnd = DateTime.SpecifyKind(resultEnd, DateTimeKind.Unspecified);
        // Pairs the truncated wall-clock time with the server's offset, so 09:30:45 at +02:00
        // becomes 09:30:00 at +02:00 whatever the device's time zone.
        DateTimeOffset utcTimeOffsetStart = new DateTimeOffset(resultStart, startDateTime.Offset);
        DateTimeOffset utcTimeOffsetEnd = new DateTimeOffset(resultEnd, endDateTime.Offset);
        var calendars = await CalendarStore.Default.GetCalendars();
        var calendarList = calendars as Calendar[] ?? calendars.ToArray();
        if (calendarList.Length == 0 || calendarList.First() == null || calendarList.All(cal => cal.IsReadOnly))
        {
            var toastFailed = Toast.Make(Translations.BankAccountUpdateFailed, CommunityToolkit.Maui.Core.ToastDuration.Short, 14);
            await toastFailed.Show();
            return;
        }
        // The event title comes from Service and its location from Location. The description is
        // empty and the event is not all-day.
        var eventId = await CalendarStore
            .Default
            .CreateEvent(calendarList.First(cal => !cal.IsReadOnly)!.Id!, model.Service!, model.Location!, "", utcTimeOffsetStart, utcTimeOffsetEnd, false);
        if (!string.IsNullOrEmpty(eventId))
        {
            var toast = Toast.Make(Translations.AddedSuccessfully, CommunityToolkit.Maui.Core.ToastDuration.Short, 14);
            await toast.Show();
        }
        return;
    }
    [RelayCommand]
    public async Task Back()
    {
        // Goes back one level without the reloadList flag, so no reload is requested.
        await _navigationService.GoBackAsync(1);
    }
    #endregion

    #region Constructor
    public AppointmentsDetailsViewModel(ZALREVIA.Shared.Interfaces.INavigationService navigationService)
    {
        _navigationService = navigationService;
    }
    #endregion

    #region Apply Query Attributes

    /// <summary>
    /// Called by Shell with the navigation parameters. When the "model" key is absent, the current
    /// state stays as it is.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (!query.TryGetValue("model", out var data))
        {
            return;
        }
        // The cast throws InvalidCastException if the value passed in is not an IUserAppointment.
        this.Model = (IUserAppointment)data;
        // The button labels are reset to their defaults each time a new appointment arrives.
        this.LocationText = Translations.ShowLocation;
        this.AddCalendartext = Translations.AddToCalendar;
    }

    #endregion
}
