namespace ZALREVIA.EAppointments.Model.Asp
{
    /// <summary>
    /// A branch of the public services agency where a service is given.
    /// </summary>
    public class AspServiceBranches
    {
        public string PublicId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Phone { get; set; }
        public string WorkingHours { get; set; }
    }
}
