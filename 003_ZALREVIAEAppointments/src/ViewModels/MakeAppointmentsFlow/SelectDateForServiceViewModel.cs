/*
 * Drives a screen where the user picks a date and a time slot for each of several services before
 * moving on. Navigation supplies the services, a sub-organisation model and a citizenship value.
 * For each service, a configuration is fetched and turned into a calendar, wrapped in a
 * ServiceAppointment and handed to the view through PopulateServiceList. Tapping a calendar day
 * computes free slots for the service whose calendar was last opened, and picking a slot marks
 * that service. Continue is enabled once every service has a slot, and the same three values are
 * then forwarded. The view must assign the three Action delegates before they are invoked.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EAppointments.Model;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.EAppointments.Views.CustomViews;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Views.CustomCalendar;
using ZALREVIA.Shared.Views.CustomCalendar.Enums;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Calendar = ZALREVIA.Shared.Views.CustomCalendar.Calendar;

namespace ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow;

public partial class SelectDateForServiceViewModel : BaseViewModel, IQueryAttributable
{
    readonly INavigationService _navigationService;

    readonly MakeAppointmentAPIService _service;

    [ObservableProperty] private ObservableCollection<ServiceModel> serviceList;
    [ObservableProperty] private SubOrganisationModel subOrganizationModel;
    [ObservableProperty] public CultureInfo culture;
    /// <summary>
    /// Holds the service whose calendar is open. DateTapped finds the matching ServiceList entry by
    /// CalendarLocationId, so OpenCalendar must run before any day tap.
    /// </summary>
    private ServiceModel _selectedServiceCalendarModel;

    [ObservableProperty] private bool continueEnabled;

    /// <summary>
    /// Read from the "citizen" query key and passed on unchanged by Continue.
    /// </summary>
    public int CitizenshipSelected;

    public Action<Calendar> OpenCustomCalendar;
    public Action CloseCustomCalendar;
    public Action<List<ServiceAppointment>> PopulateServiceList;

    /// <summary>
    /// Reused across loads and cleared at the start of each GetConfigurators run.
    /// </summary>
    private List<ServiceAppointment> _viewList;
    
    [ObservableProperty] private bool loadingViews;
    
    public SelectDateForServiceViewModel(INavigationService navigationService) : base()
    {
        _navigationService = navigationService;
        _service = new MakeAppointmentAPIService();
        serviceList = new ObservableCollection<ServiceModel>();
        subOrganizationModel = new SubOrganisationModel();
        culture = CultureInfo.CurrentUICulture;
        _selectedServiceCalendarModel = new ServiceModel();
        _viewList = new List<ServiceAppointment>();
    }

    /// <summary>
    /// Returns void to match IQueryAttributable. The "services" branch is awaited first, so
    /// SubOrganizationModel and CitizenshipSelected are assigned only after every configuration has
    /// been fetched.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("services", out var services))
        {
            // The value must be a List<ServiceModel>; any other type throws an
            // InvalidCastException here.
            var serviceList = (List<ServiceModel>)services;
            ServiceList = new ObservableCollection<ServiceModel>(serviceList);
            
            await GetConfigurators(serviceList);
        }

        if (query.TryGetValue("model", out var model))
        {
            SubOrganizationModel = (SubOrganisationModel)model;
        }

        if (query.TryGetValue("citizen", out var value))
        {
            CitizenshipSelected = (int)value;
        }
    }
    
    /// <summary>
    /// Fetches configurations one service at a time. A service whose response has no data gets no
    /// calendar, so OpenCalendar does nothing for it, but it still gets a view entry.
    /// </summary>
    private async Task GetConfigurators(List<ServiceModel> list)
    {
        LoadingViews = true;
        _viewList.Clear();
        foreach (var service in list)
        {
            var configurator = await _service.GetConfigurationByServiceID(service.CalendarLocationId);

            if (configurator?.data != null)
            {
                var data = configurator.data;
                service.ConfigurationModel = data;
                service.CalendarService = CreateCalendar(data);
            }

            ServiceAppointment view = new()
            {
                Model = service,
                SelectSlot = SelectedSlotCommand
            };
            
            _viewList.Add(view);
        }
            
        // Hands the whole list to the view at once, after all fetches have finished.
        PopulateServiceList.Invoke(_viewList);
    }
    
    /// <summary>
    /// Active weekdays are the WorkDays of all intervals combined. Each recoverable day off adds
    /// its Recovery date as an extra active date. Holidays and fully booked days become disabled
    /// dates.
    /// </summary>
    private Calendar CreateCalendar(CalendarServiceConfigModel configurator)
    {
        var activeDates = new List<int>();
        foreach (var interval in configurator.Intervals)
        {
            activeDates.AddRange(interval.WorkDays);
        }
            
        var additionalActiveDates = configurator.Restrictions.RecoverableDaysOffs
            .Select(days => days.Recovery)
            .ToList();
        
        // When Holidays is present, the fully booked days are appended to that same list object,
        // so the configuration's holiday list itself grows.
        var disableddates = configurator.Restrictions.Holidays ?? new List<DateTime>();
        disableddates.AddRange(configurator.FullyBookedDays);

        // The theme is read once here, so day text colours follow the theme at creation time only.
        var light = Application.Current.RequestedTheme == AppTheme.Light;

        // DayTappedCommand routes taps back to DateTapped for whichever service was opened last.
        Calendar cal =
            new()
            {
                ActiveDates = activeDates,
                AdditionalActiveDates = additionalActiveDates,
                DisabledDates = disableddates,
                DisabledDayColor = Color.FromArgb("#C4C2C2"),
                Culture = Culture,
                OtherMonthDayIsVisible = false,
                DisableSwipeDetection = true,
                DaysTitleWeekendColor = Color.Parse("#34709B"),
                DaysTitleColor = Color.Parse("#34709B"),
                DaysTitleMaximumLength = DaysTitleMaxLength.ThreeChars,
                DayTappedCommand = DateTappedCommand,
                TodayOutlineColor = Color.Parse("#6BA5CF"),
                TodayTextColor = Color.Parse("#6BA5CF"),
            };

        cal.DeselectedDayTextColor = light ? Colors.Black : Colors.White ;
        cal.SelectedDayTextColor = light ? Colors.Black : Colors.White;
        cal.SelectedDayBackgroundColor = Color.Parse("#C5DFF1");
        cal.VerticalOptions = LayoutOptions.Start;
        return cal;
    }
    
    [RelayCommand]
    private void OpenCalendar(object e)
    {
        // A parameter that is not a ServiceModel throws here. A null parameter returns without
        // opening anything.
        _selectedServiceCalendarModel = (ServiceModel)e;
        if (_selectedServiceCalendarModel == null)
        {
            return;
        }

        if (_selectedServiceCalendarModel.CalendarService != null)
        {
            OpenCustomCalendar.Invoke(_selectedServiceCalendarModel.CalendarService);
        }
    }
    
    private void CalculateFreeSlots(ServiceModel serviceModel)
    {
        // DayOfWeek runs from Sunday = 0 to Saturday = 6. Intervals match when their WorkDays
        // contain this number.
        var dayOfWeek = (int)serviceModel.selectedDateTime.DayOfWeek;

        var configurator = serviceModel.ConfigurationModel;

        var dynamicSlots = new List<SlotsModel>();
        foreach (var item in configurator.Intervals)
        {
            if (item.WorkDays.Contains(dayOfWeek))
            {
                bool timeFromValid = DateTime.TryParseExact(item.Start, "HH:mm", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out DateTime startTime);

                bool timeToValid = DateTime.TryParseExact(item.End, "HH:mm", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out DateTime endTime);

                // Moves the parsed clock times onto the selected date so they can be compared with
                // booked slot times. A failed parse leaves midnight, but such intervals are
                // skipped below.
                startTime = new DateTime(serviceModel.selectedDateTime.Year, 
                    serviceModel.selectedDateTime.Month, 
                    serviceModel.selectedDateTime.Day,
                    startTime.Hour, startTime.Minute, 0);
                    
                endTime = new DateTime(serviceModel.selectedDateTime.Year, 
                    serviceModel.selectedDateTime.Month,
                    serviceModel.selectedDateTime.Day, 
                    endTime.Hour, endTime.Minute, 0);

                if (timeFromValid && timeToValid)
                {
                    // A slot is produced only if it ends by the interval end. Example: 09:00–10:00
                    // with SlotDuration 20 gives 09:00, 09:20 and 09:40. At 10:00 the loop stops,
                    // because 10:20 is past the end.
                    while (startTime.AddMinutes(configurator.SlotDuration) <= endTime)
                    {
                        var slot =  startTime.ToString("HH:mm");
                        
                        if (configurator.BookedSlots != null && configurator.BookedSlots.Count > 0)
                        {
                            
                            // Each booking start is converted to UTC, and its clock time is
                            // compared with the local slot time. Only the first matching booking
                            // is considered.
                            var element = configurator.BookedSlots.FirstOrDefault(obj => TimeZoneInfo.ConvertTime(obj.Start, TimeZoneInfo.Utc).DateTime == startTime);

                            if (element != null)
                            {
                                // A booked slot stays offered while its count is below the
                                // interval's per-slot limit. For example, 2 bookings with a limit
                                // of 3 keeps it available.
                                if (element.BookedCount < item.AppointmentsPerSlotLimit)
                                {
                                    var model = new SlotsModel
                                    {
                                        Name = slot,
                                        ServiceCalendarLocationId = serviceModel.CalendarLocationId
                                    };
                                    dynamicSlots.Add(model);
                                }
                            }
                            else
                            {
                                var model = new SlotsModel
                                {
                                    Name = slot,
                                    ServiceCalendarLocationId = serviceModel.CalendarLocationId
                                };
                                dynamicSlots.Add(model);
                            }
                        }
                        else
                        {
                            var model = new SlotsModel
                            {
                                Name = slot,
                                ServiceCalendarLocationId = serviceModel.CalendarLocationId
                            };
                            dynamicSlots.Add(model);
                        }

                        startTime = startTime.AddMinutes(configurator.SlotDuration);
                    }
                }
                    
            }
        }

        // Names are zero-padded "HH:mm", so ordering the text also orders the times
        // chronologically across intervals.
        dynamicSlots = dynamicSlots.OrderBy(obj => obj.Name).ToList();
        serviceModel.SlotsFree = new ObservableCollection<SlotsModel>(dynamicSlots);
    }
    
    [RelayCommand]
    private void DateTapped(DateTime dateTime)
    {
        // First throws if no service matches the opened one's CalendarLocationId.
        var serviceModel = ServiceList.First(obj => string.Equals(obj.CalendarLocationId, _selectedServiceCalendarModel.CalendarLocationId));
            
        // Choosing a different day drops the slot flag and rechecks Continue. Re-tapping the same
        // day keeps the selection.
        if (serviceModel.selectedDateTime != dateTime)
        {
            serviceModel.SlotIsSelected = false;
            CheckContinueEnabledButton();
        }
            
        serviceModel.selectedDateTime = dateTime;
        serviceModel.DateSelectedFromCalendar = dateTime.ToString("dd.MM.yyyy");
        serviceModel.ShowDate = true;

        // Uses the current culture, not the Culture property, and needs at least three
        // space-separated parts. For example, "monday, 05 march" becomes "Monday," "05" "March"
        // after capitalising the first and third parts.
        var formatedStriped = dateTime.ToString("dddd, dd MMMM").Split(" ");
        formatedStriped[0] = formatedStriped[0][0].ToString().ToUpper() + formatedStriped[0].Substring(1, formatedStriped[0].Length - 1);
        formatedStriped[2] = formatedStriped[2][0].ToString().ToUpper() + formatedStriped[2].Substring(1, formatedStriped[2].Length - 1);

        string striped = "";
        // Joins the first two parts with no space and the third with a space, giving "Monday,05
        // March". Any parts after the third are dropped.
        for (int i = 0; i < formatedStriped.Length; i++)
        {
            switch (i)
            {
                case 0: striped = formatedStriped[i]; break;
                case 1: striped += $"{formatedStriped[i]}"; break;
                case 2: striped += $" {formatedStriped[i]}"; break;
            }
        }
        
        serviceModel.DateSelectedFromCalendarStriped = striped;
        _selectedServiceCalendarModel = serviceModel;
        CalculateFreeSlots(serviceModel);
    }
    
    [RelayCommand]
    private async Task SelectedSlot(SlotsModel slot)
    {
        // The slot carries its service's CalendarLocationId, which is how the owning service is
        // found.
        var mode = ServiceList.FirstOrDefault(obj => string.Equals(obj.CalendarLocationId, slot.ServiceCalendarLocationId));

        // Collects services already booked at this exact date and slot time. The tapped service
        // counts too, so picking its current slot again shows the toast.
        var listValidation = ServiceList.Where(obj => obj.SlotIsSelected && obj.selectedDateTime == mode.selectedDateTime && obj.SelectedSlot == slot.Name).ToList();
        var ToastValidation = !(listValidation.Any());
            
        if (mode != null && ToastValidation)
        {
            mode.SelectedSlot = slot.Name;
            mode.SlotIsSelected = true;
            CheckContinueEnabledButton();
        }
        else
        {
            // Short duration, 14-point text, shown when the time is taken or no owning service was
            // found.
            var toast = Toast.Make(Translations.CannotSheduleSameTime, CommunityToolkit.Maui.Core.ToastDuration.Short, 14);
            var cancellationTokenSource = new CancellationTokenSource();
            await toast.Show(cancellationTokenSource.Token);
        }
    }
    
    private void CheckContinueEnabledButton()
    {
        // Continue is enabled only when no service lacks a slot. An empty ServiceList therefore
        // enables it.
        var list = ServiceList.Where(obj => !obj.SlotIsSelected).ToList();
        ContinueEnabled = list.Count == 0;
    }
    
    [RelayCommand]
    public void CancelSlot(ServiceModel model)
    {
        var serviceModel = ServiceList.FirstOrDefault(obj => string.Equals(obj.CalendarLocationId, model.CalendarLocationId));

        if (serviceModel == null)
        {
            return;
        }

        // Clears both the slot text and the flag, then recomputes whether Continue is allowed.
        serviceModel.SelectedSlot = "";
        serviceModel.SlotIsSelected =  false;
        CheckContinueEnabledButton();
    }
    
    [RelayCommand]
    private void ConfirmDate()
    {
        // The date is already applied on tap, so confirming only closes the calendar.
        CloseCustomCalendar.Invoke();
    }

    [RelayCommand]
    private async Task Close()
    {
        // Navigates back one page, then empties the list.
        await _navigationService.GoBackAsync(1, true);
        ServiceList.Clear();
    }
    
    [RelayCommand]
    private async Task Continue()
    {
        // Uses the same keys ApplyQueryAttributes reads, but "services" is passed as the
        // ObservableCollection rather than a List.
        var parameters = new Dictionary<string, object>
        {
            { "citizen", CitizenshipSelected },
            { "services", ServiceList },
            { "model", SubOrganizationModel },
        };
        
        await _navigationService.GoToAsync("CompleteUserDataPage", parameters, true);
    }
}
