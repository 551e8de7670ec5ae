/*
 * Shows the confirmation screen after appointments are booked. Shell navigation passes in the
 * user, code, services, sub-organisation and booking results as query attributes, which fill the
 * observable properties the page binds to. One command adds each booked slot to a writable device
 * calendar after asking for calendar-write permission. Two others leave the screen by removing
 * every page above the root from the navigation stack, then go to the main appointments page; one
 * of them also asks that page to open the appointments list. The photo is reloaded from its file
 * path each time the page appears.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.ApplicationModel;
using Plugin.Maui.CalendarStore;
using System.Collections.ObjectModel;

namespace ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow
{
    public partial class AppointmentSuccessfulViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly INavigationService _navigationService;
        private ILocalizationResourceManager _localizationResourceManager;

        [ObservableProperty]
        ImageSource photo = "photo_placeholder.png";

        [ObservableProperty]
        string userName;

        [ObservableProperty]
        string userCode;

        [ObservableProperty]
        ObservableCollection<ServiceModel> serviceList = new();

        [ObservableProperty]
        SubOrganisationModel subOrganizationModel = new();

        /// <summary>
        /// Booking results are not bound to the page and are read only by AddToCalendar. The list
        /// stays empty until a "listResult" attribute arrives, so the command adds nothing without
        /// it.
        /// </summary>
        List<AppointmentRequestResultModel> AppointmentRequestResultModels = new();

        public AppointmentSuccessfulViewModel(INavigationService navigationService, ILocalizationResourceManager localizationResourceManager)
        {
            _navigationService = navigationService;
            _localizationResourceManager = localizationResourceManager;
        }

        /// <summary>
        /// The file is checked again on every appearance, so a photo saved after construction is
        /// shown. The placeholder is used while the file is missing.
        /// </summary>
        public void OnAppearing()
        {
            Photo = File.Exists(FilePaths.PhotoPath)
                                ? ImageSource.FromFile(FilePaths.PhotoPath)
                                : "photo_placeholder.png";
        }
        /// <summary>
        /// Each key is optional, and a missing key leaves the earlier value in place. A value of
        /// another type makes its cast throw InvalidCastException.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("user"))
            {
                UserDataModel model = (UserDataModel)query["user"];
                UserName = model.Name;
            }
            if (query.ContainsKey("code"))
            {
                UserCode = (string)query["code"];
            }
            if (query.ContainsKey("services"))
            {
                ObservableCollection<ServiceModel> list = (ObservableCollection<ServiceModel>)query["services"];
                // The items are copied into a new collection, so later additions to or removals
                // from the caller's collection do not reach the bound list.
                ServiceList = new(list);
            }
            if (query.ContainsKey("model"))
            {
                SubOrganizationModel = (SubOrganisationModel)query["model"];
            }

            if (query.ContainsKey("listResult"))
            {
                AppointmentRequestResultModels = (List<AppointmentRequestResultModel>)query["listResult"];
            }
        }




        [RelayCommand]
        public async Task Close()
        {
            var allPages = Shell.Current.Navigation.NavigationStack.ToArray();
            // The loop stops at index 1, so the root page at index 0 stays. For a stack of four
            // pages, indexes 3, 2 and 1 are removed before the navigation.
            for (int i = allPages.Length - 1; i > 0; i--)
            {
                Shell.Current.Navigation.RemovePage(allPages[i]);
            }

            await _navigationService.GoToAsync("EAppointmentsMainPage", true);
        }


        [RelayCommand]
        public async Task AddToCalendar()
        {
            var status = await Permissions.RequestAsync<Permissions.CalendarWrite>();
            // A denied permission ends the command silently, and no toast is shown.
            if (status != PermissionStatus.Granted)
            {
                return;
            }

            // Each result becomes a separate event, and the calendar list is fetched again for
            // every result.
            foreach (AppointmentRequestResultModel resultAppointment in AppointmentRequestResultModels)
            {

                // The new DateTime drops seconds and ticks, so a slot of 09:30:45 becomes
                // 09:30:00.
                DateTime start = resultAppointment.SlotStart;
                DateTime end = resultAppointment.SlotEnd;

                // ✅ Create a new DateTime with fixed unspecified kind
                DateTime cleanStart = new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0);
                DateTime cleanEnd = new DateTime(end.Year, end.Month, end.Day, end.Hour, end.Minute, 0);

                // The wall-clock value is labelled local time as it stands, with no conversion. A slot of
                // 09:30 stays 09:30 on the device.
                cleanStart = DateTime.SpecifyKind(cleanStart, DateTimeKind.Local);
                cleanEnd = DateTime.SpecifyKind(cleanEnd, DateTimeKind.Local);

                // A local DateTime converts to a DateTimeOffset with the device's offset.
                DateTimeOffset utcTimeOffsetStart = cleanStart;
                DateTimeOffset utcTimeOffsetEnd = cleanEnd;

                IEnumerable<Plugin.Maui.CalendarStore.Calendar> myCalendars = await CalendarStore.Default.GetCalendars();
                // The first non-null calendar that is not read-only is chosen. When there is none,
                // the toast is shown and the method returns, so later results in the list are
                // skipped while events already created stay in place.
                var writableCalendar = myCalendars.FirstOrDefault(cal => cal != null && cal.IsReadOnly == false);
                if (myCalendars.Count() == 0 || myCalendars.First() == null || writableCalendar == null)
                {
                    await Toast.Make(Translations.BankAccountUpdateFailed, CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                    return;
                }
                // The title comes from TranslatedCalendarName, and the two text arguments after it
                // are empty strings.
                var eventId = await CalendarStore.Default.CreateEvent(
                        writableCalendar.Id,
                        resultAppointment.TranslatedCalendarName,
                        "",
                        "",
                        utcTimeOffsetStart,
                        utcTimeOffsetEnd,
                        false); // Is all day event

                // A confirmation toast is shown once for each event that returns a non-empty id.
                // An empty id produces no message.
                if (!String.IsNullOrEmpty(eventId))
                {
                    await Toast.Make(Translations.AddedSuccessfully, CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                }
            }
        }

        [RelayCommand]
        public async Task SeeAllAppointments()
        {
            var allPages = Shell.Current.Navigation.NavigationStack.ToArray();
            for (int i = allPages.Length - 1; i > 0; i--)
            {
                Shell.Current.Navigation.RemovePage(allPages[i]);
            }

            // The stack is cleared as in Close, and the open_appointments flag tells the main page
            // to show the appointments list.
            await _navigationService.GoToAsync("EAppointmentsMainPage", new Dictionary<string, object>
            {

                ["open_appointments"] = true
            }, true);
        }
    }
}
