/*
 * Lets the user pick a day and a time slot for the service passed in by navigation, with the
 * picked values written onto that same AspService. ApplyQueryAttributes stores the model and
 * fetches the branch's dates, from which a custom calendar is built and attached to the model.
 * Tapping a calendar day loads that day's free times into SlotsFree. Picking a slot sets
 * SlotIsSelected, ContinueEnabled follows that flag, and Continue passes the filled model to the
 * next page. The page must set OpenCustomCalendar, CloseCustomCalendar and ShowSnackMessage before
 * any of them is invoked.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.EAppointments.Model.Asp;
using ZALREVIA.EAppointments.Services;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Views.CustomCalendar.Enums;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Calendar = ZALREVIA.Shared.Views.CustomCalendar.Calendar;

namespace ZALREVIA.EAppointments.ViewModels.Asp
{
    public partial class SelectAspSlotViewModel : BaseViewModel, IQueryAttributable
    {
        private INavigationService _navigationService;
        private readonly AspApiService _service;
        [ObservableProperty]
        public CultureInfo culture;
        [ObservableProperty]
        private AspService model;
        /// <summary>
        /// Set by OpenCalendar from the command parameter; only its CalendarService is read.
        /// </summary>
        private AspService _selectedServiceCalendarModel;
        [ObservableProperty]
        private bool continueEnabled;

        public Action<Calendar> OpenCustomCalendar;
        public Action CloseCustomCalendar;
        [ObservableProperty]
        private bool loadingViews;
        public Action<bool, string> ShowSnackMessage;

        public SelectAspSlotViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            _service = new AspApiService();
            Culture = CultureInfo.CurrentUICulture;
            _selectedServiceCalendarModel = new AspService();
        }

        /// <summary>
        /// Nothing loads if the query has no "model" entry. The cast throws if the entry is not an
        /// AspService.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (!query.TryGetValue("model", out var model))
                return;
            Model = (AspService)model;
            await GetConfigurators();
        }

        /// <summary>
        /// If the reply has no dates and no error, the calendar is left unchanged and no message is
        /// shown.
        /// </summary>
        private async Task GetConfigurators()
        {
            LoadingViews = true;
            var response = await _service.GetBrancheDates(
                            this.Model.LocationBranche.PublicId,
                            this.Model.PublicId,
                            this.Model.AdditionalUnits
                        );
            if (response is not null && response.data is not null && response.data.Any())
            {
                // All returned dates count toward the calendar's upper bound. Only dates with a
                // nonzero TimeSLots count are passed on as available days.
                var workDays = response.data.Select(data => data.ParsedDate).ToList();
                
                Model.CalendarService = CreateCalendar(workDays, response.data.Where(x => x.TimeSLots != 0).Select(x => x.ParsedDate).ToList());

            }
            else if (response is not null && response.error is not null)
            {
                ShowSnackMessage.Invoke(false, (string)response.error);
            }
            LoadingViews = false;
        }

        /// <summary>
        /// Example: for returned dates 3, 4 and 5 where day 4 has zero slots, MaximumDate is day 5
        /// and AdditionalActiveDates holds days 3 and 5 at midnight. workDays.Max() throws on an
        /// empty list; the caller only gets here when the reply has data.
        /// </summary>
        private Calendar CreateCalendar(List<DateTime> workDays, List<DateTime> disponibleDays)
        {
            bool isDark = Application.Current?.RequestedTheme == AppTheme.Dark;
            var _disponibleDays = disponibleDays.Select(x=>x.Date).ToList();
            var calendar = new Calendar()
            {
                MaximumDate = workDays.Max(),
                ActiveDates = new List<int>(),
                AdditionalActiveDates = _disponibleDays,
                DisabledDates = new List<DateTime>(),
                DisabledDayColor = Color.FromArgb("#C4C2C2"),
                Culture = Culture,
                OtherMonthDayIsVisible = false,
                DisableSwipeDetection = true,
                DeselectedDayTextColor = isDark ? Colors.Black : Colors.White,
                SelectedDayTextColor = isDark ? Colors.Black : Colors.White,
                SelectedDayBackgroundColor = Color.Parse("#C5DFF1"),
                DaysTitleWeekendColor = Color.Parse("#34709B"),
                DaysTitleColor = Color.Parse("#34709B"),
                DaysTitleMaximumLength = DaysTitleMaxLength.ThreeChars,
                DayTappedCommand = DateTappedCommand,
                TodayOutlineColor = Color.Parse("#6BA5CF"),
                TodayTextColor = Color.Parse("#6BA5CF"),
                VerticalOptions = LayoutOptions.Start,
            };
            return calendar;
        }



        [RelayCommand]
        void OpenCalendar(object e)
        {
            _selectedServiceCalendarModel = (AspService)e;
            // A model with no calendar yet is ignored, so nothing opens until GetConfigurators has
            // built one.
            if (_selectedServiceCalendarModel?.CalendarService != null)
            {
                OpenCustomCalendar.Invoke(_selectedServiceCalendarModel.CalendarService);
            }
        }

        [RelayCommand]
        private async Task DateTapped(DateTime dateTime)
        {
            // Moving to another day drops the slot flag, so Continue turns off until a slot is
            // picked for the new day. Re-tapping the same day keeps the flag.
            if (Model.selectedDateTime != dateTime)
            {
                Model.SlotIsSelected = false;
                CheckContinueEnabledButton();
            }
            Model.selectedDateTime = dateTime;
            // The API gets the local date in yyyy-MM-dd form.
            Model.DateSelectedFromCalendar = dateTime.ToLocalTime().ToString("yyyy-MM-dd");
            Model.ShowDate = true;
            // Uses the thread's current culture, not the Culture property. With an English
            // culture, "Tuesday, 05 March" splits into "Tuesday,", "05" and "March". The three
            // indexed writes need at least three parts, and any parts past the third are dropped
            // by the switch.
            var dateExploded = dateTime.ToLocalTime().ToString("dddd, dd MMMM").Split(" ");
            dateExploded[0] = char.ToUpper(dateExploded[0][0]) + dateExploded[0].Substring(1, dateExploded[0].Length - 1);
            dateExploded[2] = char.ToUpper(dateExploded[2][0]) + dateExploded[2].Substring(1, dateExploded[2].Length - 1);
            var secondDate = "";
            for (int i = 0; i < dateExploded.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        secondDate = dateExploded[i];
                        break;
                    case 1:
                        // No space is added here, so the example becomes "Tuesday,05 March".
                        secondDate += dateExploded[i];
                        break;
                    case 2:
                        secondDate = secondDate + " " + dateExploded[i];
                        break;
                }
            }
            Model.DateSelectedFromCalendarStriped = secondDate;

            var response = await _service.GetBrancheHours(Model.DateSelectedFromCalendar, Model.LocationBranche.PublicId, Model.PublicId, Model.AdditionalUnits);
            // If the reply is empty or failed, SlotsFree is emptied.
            if (response is not null && response.data is not null && response.data.Count != 0)
            {
                Model.SlotsFree = new ObservableCollection<string>(response.data.Select(x => x.Time));
            }
            else
            {
                Model.SlotsFree = new ObservableCollection<string>();
            }
        }



        [RelayCommand]
        void SelectedSlot(string slot)
        {
            // The slot text is kept when the day changes; only the flag tells whether it belongs
            // to the shown day.
            Model.SelectedSlot = slot;
            Model.SlotIsSelected = true;
            CheckContinueEnabledButton();
        }
        private void CheckContinueEnabledButton()
        {
            // Needs a slot picked on the day shown: another day drops SlotIsSelected but keeps the
            // slot text.
            ContinueEnabled = Model.SlotIsSelected && Model.SelectedSlot.IsNotNullOrEmpty();
        }

        [RelayCommand]
        public void CancelSlot()
        {
            // Clears both the text and the flag, so Continue turns off.
            Model.SelectedSlot = "";
            Model.SlotIsSelected = false;
            CheckContinueEnabledButton();
        }

        [RelayCommand]
        void ConfirmDate()
        {
            // The date has already been applied on tap, so confirming only closes the calendar.
            CloseCustomCalendar();
        }

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }

        [RelayCommand]
        private async Task Continue()
        {
            // Uses the same "model" key that ApplyQueryAttributes reads, passing on the model with
            // its chosen date and slot.
            await _navigationService.GoToAsync("AspCompleteUserDataPage", new Dictionary<string, object>() { { "model", Model } }, true);
        }
    }
}
