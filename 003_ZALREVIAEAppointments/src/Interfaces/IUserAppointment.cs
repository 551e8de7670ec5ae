namespace ZALREVIA.EAppointments.Interfaces
{
    /// <summary>
    /// One booking of the user in the "my appointments" list, whichever service it was made with
    /// (an institution's calendar or the public services agency); the details page shows and
    /// cancels it through these members.
    /// </summary>
    public interface IUserAppointment
    {
        string UniqueId { get; }
        string Service { get; }
        string Location { get; }
        string LocationAddress { get; }
        string DateAppointment { get; }
        string StatusName { get; }
        bool CanCancel { get; }
    }
}
