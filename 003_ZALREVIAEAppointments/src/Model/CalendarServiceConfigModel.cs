/*
 * Describes a calendar location's booking configuration as GetConfigurationByServiceID reads it
 * from the calendar-location-config endpoint: date bounds, active days, slot length, daily
 * intervals, booked slots and holiday restrictions. The types only hold data; how the numbers are
 * used is left to their callers.
 */
using System;
using System.Collections.Generic;

namespace ZALREVIA.EAppointments.Model
{
    public class CalendarServiceConfigModel
    {
        public string CalendarId { get; set; }
        public string CalendarLocationId { get; set; }
        public CalendarNameConfig CalendarName { get; set; }
        /// <summary>
        /// Nullable, so a missing or null value in the response stays null instead of becoming the
        /// minimum DateTime.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public List<int> ActiveDays { get; set; }
        public List<int> AppointmentActiveDays { get; set; }
        public int? AppointmentsLimit { get; set; }
        public int SlotDuration { get; set; }
        public List<Interval> Intervals { get; set; }
        public List<EventData> BookedSlots { get; set; }
        public List<DateTime>? FullyBookedDays { get; set; }
        public Restrictions Restrictions { get; set; }
        public int LocationCapacity { get; set; }
        public string LocationId { get; set; }
    }

    public class EventData
    {
        /// <summary>
        /// Start keeps its UTC offset as a DateTimeOffset, while End is a plain DateTime without
        /// one.
        /// </summary>
        public DateTimeOffset Start { get; set; }
        public DateTime End { get; set; }
        public int BookedCount { get; set; }
    }

    public class CalendarNameConfig
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class Interval
    {
        public string Id { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public int AppointmentsPerSlotLimit { get; set; }
        public List<int> WorkDays { get; set; }
    }

    
}
