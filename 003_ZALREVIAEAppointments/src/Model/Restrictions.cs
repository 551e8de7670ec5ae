/*
 * Gives the holiday dates and day-off/recovery pairs carried by
 * CalendarServiceConfigModel.Restrictions; both lists may be null.
 */
using System;
using System.Collections.Generic;

namespace ZALREVIA.EAppointments.Model
{
    public class Restrictions
    {
        public List<DateTime>? Holidays { get; set; }
        public List<RecoverableDays>? RecoverableDaysOffs { get; set; }
    }

    public class RecoverableDays
    {
        public DateTime DayOff { get; set; }
        public DateTime Recovery { get; set; }
    }
}
