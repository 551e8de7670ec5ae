/*
 * Holds the server's answer to an appointment creation request, in the shape CreateAppointment
 * deserializes: an access token plus one result per booked service. Each result carries its
 * location, contact email, slot times, confirmation deadline and confirmation flag. LocationName
 * has three language variants of a location name, while the calendar name reuses CalendarName.
 * TranslatedCalendarName is computed on each read from the "language" preference, so its value
 * follows whatever language is stored when it is read.
 */
using System;
using System.Collections.Generic;

namespace ZALREVIA.EAppointments.Model
{
    public class AppointmentCreateRequestResultModel
    {
        public string UserAccessToken { get; set; }

        public List<AppointmentRequestResultModel> AppointmentRequestResultModels { get; set; }
    }

    public class LocationName
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }
    public class AppointmentRequestResultModel
    {
        public string Id { get; set; }

        public string UserAccessToken { get; set; }

        public LocationName LocationName { get; set; }

        public string LocationAddress { get; set; }

        public string Email { get; set; }

        public CalendarName CalendarName { get; set; }

        public DateTime SlotStart { get; set; }

        public DateTime SlotEnd { get; set; }

        public int HoursUntilConfirmationDeadline { get; set; }

        /// <summary>
        /// Picks the variant for the stored language, which defaults to "ro" when none is stored.
        /// "ro" takes Ro as is, "ru" takes Ru, and any other value takes En; Ru and En fall back to
        /// Ro when empty. Example: language "en" with En empty returns Ro. Returns "" when
        /// CalendarName is null.
        /// </summary>
        public string TranslatedCalendarName
        {
            get
            {
                string result = "";

               

                var language = Preferences.Get("language", "ro");

                if (CalendarName != null)
                    
                {
                    if (language == "ro")
                    {
                        result = CalendarName.Ro;
                    }else if (language == "ru")
                    {
                        if (string.IsNullOrEmpty(CalendarName.Ru))
                        {
                            result = CalendarName.Ro;
                        }
                        else
                        {
                            result = CalendarName.Ru;
                        }
                    }
                    else
                    {

                        if (string.IsNullOrEmpty(CalendarName.En))
                        {
                            result = CalendarName.Ro;
                        }
                        else
                        {
                            result = CalendarName.En;
                        }
                    }
                }

                return result;
            }
        }

        public bool IsConfirmed { get; set; }


    }
}
