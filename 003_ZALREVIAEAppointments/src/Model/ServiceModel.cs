using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Calendar = ZALREVIA.Shared.Views.CustomCalendar.Calendar;

namespace ZALREVIA.EAppointments.Model
{
    /// <summary>
    /// A service offered at a location, as the list of services returns it, together with what
    /// the booking wizard chooses for it: whether it is ticked, its calendar, day and slot.
    /// </summary>
    public partial class ServiceModel : ObservableObject, ICloneable
    {
        public string Id { get; set; }
        public string ServiceId { get; set; }
        public string ServiceCode { get; set; }
        public string CalendarId { get; set; }
        public string CalendarLocationId { get; set; }
        public ServiceName ServiceName { get; set; }
        public ServiceDescription ServiceDescription { get; set; }
        public ServiceDocuments ServiceDocuments { get; set; }
        public int SlotDuration { get; set; }

        public CalendarServiceConfigModel ConfigurationModel { get; set; }
        public Calendar CalendarService { get; set; }

        /// <summary>
        /// The day picked in the calendar; the slot's hour and minute come from SelectedSlot.
        /// </summary>
        public DateTime selectedDateTime;

        [ObservableProperty] private bool checkedToAppointment;
        [ObservableProperty] private bool showBottomLine = true;
        [ObservableProperty] private bool showDate;
        [ObservableProperty] private string dateSelectedFromCalendar;
        [ObservableProperty] private string dateSelectedFromCalendarStriped;
        [ObservableProperty] private ObservableCollection<SlotsModel> slotsFree = new();
        [ObservableProperty] private string selectedSlot;
        [ObservableProperty] private bool slotIsSelected;

        /// <summary>
        /// A copy of the service as listed, with nothing chosen for it yet.
        /// </summary>
        public object Clone() => new ServiceModel
        {
            Id = Id,
            ServiceId = ServiceId,
            ServiceCode = ServiceCode,
            CalendarId = CalendarId,
            CalendarLocationId = CalendarLocationId,
            ServiceName = ServiceName,
            ServiceDescription = ServiceDescription,
            ServiceDocuments = ServiceDocuments,
            SlotDuration = SlotDuration,
            CheckedToAppointment = CheckedToAppointment,
        };
    }
}
