namespace ZALREVIA.EAppointments.Model.Asp
{
    /// <summary>
    /// A provider of the public services agency, whose services can be booked.
    /// </summary>
    public class AspServiceProvider
    {
        public string PublicId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
