/*
 * Models one of the user's appointments, implements IUserAppointment and turns raw fields into
 * display text. The Translated getters read the "language" preference on every access and pick the
 * Ro, Ru or En variant of one of the multilingual name types defined below; Service and Location
 * forward to two of them. DateAppointment formats the slot. Address and the description and
 * documents getters fall back to "-" when empty, and CanCancel is derived from Status. The small
 * classes after it give the shape of the nested objects, including the slot and the attendees.
 */
using ZALREVIA.EAppointments.Interfaces;

namespace ZALREVIA.EAppointments.Model
{
    public class MyAppointmentModel : IUserAppointment
    {
        public string ServiceCode { get; set; }
        public string Id { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Status is a plain int; CanCancel is the only member here that interprets it.
        /// </summary>
        public int Status { get; set; }
        public string Comment { get; set; }
        public string Reason { get; set; }
        public string Notes { get; set; }
        public string CalendarId { get; set; }
        public CalendarName CalendarName { get; set; }
        public string ServiceId { get; set; }
        public ServiceName ServiceName { get; set; }
        public string CalendarLocationId { get; set; }
        public ServiceDescription ServiceDescription { get; set; }
        public ServiceDocuments ServiceDocuments { get; set; }
        public CalendarLocationName CalendarLocationName { get; set; }
        public string SlotId { get; set; }
        public string RequestOptionId { get; set; }
        public string RelatedOptionId { get; set; }
        public Slot Slot { get; set; }
        public List<Attendee> Attendees { get; set; }
        public string ResidenceAddress { get; set; }
        public string LocationAddress { get; set; }

        /// <summary>
        /// Builds "HH:mm - HH:mm • day Month" from the slot; for example, a 09:00 to 09:30 slot
        /// gives "09:00 - 09:30 • " followed by the two-digit day and the month name. "dd MMMM" is
        /// formatted with the current culture, not with the "language" preference. Returns "-" when
        /// Slot is null.
        /// </summary>
        public string DateAppointment
        {
            get
            {
                if (Slot != null)
                {
                    var startTime = Slot.Start;
                    var endTime = Slot.End;

                    // Splitting on the space separates the day from the month name so that only
                    // the month's first letter is uppercased, e.g. "martie" becomes "Martie"; the
                    // rest of the month name stays as formatted.
                    var sp = Slot.Start.ToString("dd MMMM").Split(" ");
                    sp[1] = sp[1].ToString().ToUpper()[0] +  sp[1].ToString().Substring(1,sp[1].ToString().Length - 1);

                    string data = sp[0]  + " " + sp[1];
                    return Slot.Start.ToString("HH:mm")+ " - " + Slot.End.ToString("HH:mm") + " • " + data ;
                }
                else
                {
                    return "-";
                }
            }

            
        }

        /// <summary>
        /// Exposes Id unchanged under a second name.
        /// </summary>
        public string UniqueId
        {
            get
            {
                return Id;
            }

            
        }
        public string StatusName { get; set; }




        /// <summary>
        /// Shows ResidenceAddress, or "-" when it is null or empty; LocationAddress is not
        /// consulted here.
        /// </summary>
        public string Address
        {
            get
            {
                if (!string.IsNullOrEmpty(ResidenceAddress))
                {
                    return ResidenceAddress;
                }
                else
                {
                    return "-";
                }

            }

        }
        /// <summary>
        /// Same language selection as the other Translated getters. The stored language defaults to
        /// "ro". "ro" uses Ro even if empty, "ru" uses Ru unless empty, and every other value uses
        /// En unless empty, with Ro as the fallback. A null ServiceName yields "", with no "-"
        /// substitution.
        /// </summary>
        public string TranslatedServiceName
        {
            get
            {
                string result = "";
                var language = Preferences.Get("language", "ro");


                if (ServiceName != null)
                {
                    if (language == "ro")
                    {
                        result = ServiceName.Ro;
                    }
                    else if (language == "ru")
                    {
                        if (string.IsNullOrEmpty(ServiceName.Ru))
                        {
                            result = ServiceName.Ro;
                        }
                        else
                        {
                            result = ServiceName.Ru;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(ServiceName.En))
                        {
                            result = ServiceName.Ro;
                        }
                        else
                        {
                            result = ServiceName.En;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Reads CalendarLocationName, not CalendarName, using the same language rules as
        /// TranslatedServiceName; Location returns this value. A null CalendarLocationName yields
        /// "".
        /// </summary>
        public string TranslatedCalendarName
        {
            get
            {
                string result = "";



                var language = Preferences.Get("language", "ro");

                if (CalendarLocationName != null)

                {
                    if (language == "ro")
                    {
                        result = CalendarLocationName.Ro;
                    }
                    else if (language == "ru")
                    {
                        if (string.IsNullOrEmpty(CalendarLocationName.Ru))
                        {
                            result = CalendarLocationName.Ro;
                        }
                        else
                        {
                            result = CalendarLocationName.Ru;
                        }
                    }
                    else
                    {

                        if (string.IsNullOrEmpty(CalendarLocationName.En))
                        {
                            result = CalendarLocationName.Ro;
                        }
                        else
                        {
                            result = CalendarLocationName.En;
                        }
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Unlike the name getters, this one ends by replacing an empty result with "-", so a null
        /// ServiceDescription and an empty chosen variant both display "-". Example: language "ru"
        /// with Ru and Ro both empty gives "-".
        /// </summary>
        public string TranslatedServiceDescription
        {
            get
            {
                string result = "";

                var language = Preferences.Get("language", "ro");

                if (ServiceDescription != null)
                {
                    if (language == "ro")
                    {
                        result = ServiceDescription.Ro;
                    }
                    else if (language == "ru")
                    {
                        if (string.IsNullOrEmpty(ServiceDescription.Ru))
                        {
                            result = ServiceDescription.Ro;
                        }
                        else
                        {
                            result = ServiceDescription.Ru;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(ServiceDescription.En))
                        {
                            result = ServiceDescription.Ro;
                        }
                        else
                        {
                            result = ServiceDescription.En;
                        }
                    }
                }
                if (string.IsNullOrEmpty(result))
                {

                    result = "-";
                }

                return result;
            }
        }
        /// <summary>
        /// Works exactly like TranslatedServiceDescription, including the final "-" substitution,
        /// but over ServiceDocuments.
        /// </summary>
        public string TranslatedServiceDocuments
        {
            get
            {
                string result = "";

                var language = Preferences.Get("language", "ro");

                if (ServiceDocuments != null)
                {
                    if (language == "ro")
                    {
                        result = ServiceDocuments.Ro;
                    }
                    else if (language == "ru")
                    {
                        if (string.IsNullOrEmpty(ServiceDocuments.Ru))
                        {
                            result = ServiceDocuments.Ro;
                        }
                        else
                        {
                            result = ServiceDocuments.Ru;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(ServiceDocuments.En))
                        {
                            result = ServiceDocuments.Ro;
                        }
                        else
                        {
                            result = ServiceDocuments.En;
                        }
                    }
                }

                if (string.IsNullOrEmpty(result))
                {

                    result = "-";
                }

                return result;
            }
        }

        /// <summary>
        /// True only for Status 0, 1 or 2; any other value, including negatives, returns false.
        /// </summary>
        public bool CanCancel
        {
            get
            {
                return Status == 0  || Status == 1 || Status == 2;
            }
        }

        public string Service => TranslatedServiceName;
        public string Location => TranslatedCalendarName;
    }

    /// <summary>
    /// CalendarName, ServiceName, ServiceDescription, ServiceDocuments and CalendarLocationName
    /// share the Ro, Ru, En shape; CalendarName is also used by AppointmentRequestResultModel.
    /// </summary>
    public class CalendarName
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class ServiceName
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class ServiceDescription
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class ServiceDocuments
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class CalendarLocationName
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    /// <summary>
    /// Start and End are used directly by DateAppointment's HH:mm formatting, with no time zone
    /// conversion.
    /// </summary>
    public class Slot
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    /// <summary>
    /// One person attached to the appointment, with their own Status and HasAttended flag separate
    /// from the appointment's Status.
    /// </summary>
    public class Attendee
    {
        public string Id { get; set; }
        public string AppointmentId { get; set; }
        public string CalendarId { get; set; }
        public string UserId { get; set; }
        public int Status { get; set; }
        public bool HasAttended { get; set; }
        public string Indp { get; set; }
        public string FirsName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string ResidenceAddress { get; set; }

    }
}
