namespace ZALREVIA.EAppointments.Model
{
    /// <summary>
    /// The person a booking is made for, as filled in on the form.
    /// </summary>
    public class UserDataModel
    {
        public string Name { get; set; }
        public string Idnp { get; set; }
        public string Passport { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string DateOfBirth { get; set; }
    }
}
