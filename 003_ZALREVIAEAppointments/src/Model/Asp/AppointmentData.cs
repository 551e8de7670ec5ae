namespace ZALREVIA.EAppointments.Model.Asp
{
    /// <summary>
    /// A booking made with the public services agency, as the booking call returns it.
    /// </summary>
    public class AppointmentData
    {
        public string PublicId { get; set; }
        public string BookingRef { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public int AdditionalUnits { get; set; }
        public AspService Service { get; set; }
        public AspServiceBranches Branch { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Idnp { get; set; }
    }
}
