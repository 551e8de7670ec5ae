namespace ZALREVIA.EAppointments.Model
{
    /// <summary>
    /// A location of an organisation, where its services are booked, with its contact details.
    /// </summary>
    public class SubOrganisationModel
    {
        public string Id { get; set; }
        public string OrganizationId { get; set; }
        public string Code { get; set; }
        public Name Name { get; set; }
        public Description Description { get; set; }
        public ContactPhone Contact { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string WorkingHours { get; set; }
    }
}
