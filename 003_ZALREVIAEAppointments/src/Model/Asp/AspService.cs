using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Calendar = ZALREVIA.Shared.Views.CustomCalendar.Calendar;

namespace ZALREVIA.EAppointments.Model.Asp
{
    /// <summary>
    /// A service of the public services agency, and what the booking steps choose for it: the
    /// branch, the additional units, the day and the hour.
    /// </summary>
    public partial class AspService : ObservableObject
    {
        public string PublicId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ProviderPublicId { get; set; }
        public string ProviderName { get; set; }
        public int DurationMinutes { get; set; }
        public int MaxAdditionalUnits { get; set; }
        public string AdditionalUnitsName { get; set; }
        public List<string> BranchPublicIds { get; set; }

        public AspServiceBranches LocationBranche { get; set; }
        public int AdditionalUnits { get; set; }
        public Calendar CalendarService { get; set; }

        /// <summary>
        /// The day picked in the calendar.
        /// </summary>
        public DateTime selectedDateTime;

        /// <summary>
        /// The picked day as "yyyy-MM-dd", the form the hours and the booking are asked with.
        /// </summary>
        public string DateSelectedFromCalendar { get; set; }

        [ObservableProperty] private string dateSelectedFromCalendarStriped;
        [ObservableProperty] private bool showDate;
        [ObservableProperty] private ObservableCollection<string> slotsFree = new();
        [ObservableProperty] private string selectedSlot;
        [ObservableProperty] private bool slotIsSelected;
    }
}
