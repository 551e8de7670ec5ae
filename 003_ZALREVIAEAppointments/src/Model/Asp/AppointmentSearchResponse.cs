using System.Globalization;
using ZALREVIA.EAppointments.Interfaces;

namespace ZALREVIA.EAppointments.Model.Asp
{
    /// <summary>
    /// A booking of the user with the public services agency, as the list of bookings by IDNP
    /// returns it.
    /// </summary>
    public class AppointmentSearchResponse : IUserAppointment
    {
        public string PublicId { get; set; }
        public string UniqueId { get; set; }
        public string BookingRef { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public string Service { get; set; }
        public string Location { get; set; }
        public string LocationAddress { get; set; }
        public int AdditionalUnits { get; set; }
        public string StatusName { get; set; }
        public bool CanCancel { get; set; }

        /// <summary>
        /// Time range then date, e.g. "10:30 - 10:45 • 03 May"; "-" when the times can't be read.
        /// </summary>
        public string DateAppointment =>
            DateTime.TryParse(Start, CultureInfo.InvariantCulture, DateTimeStyles.None, out var start)
            && DateTime.TryParse(End, CultureInfo.InvariantCulture, DateTimeStyles.None, out var end)
                ? $"{start:HH:mm} - {end:HH:mm} • {start:dd MMMM}"
                : "-";
    }
}
