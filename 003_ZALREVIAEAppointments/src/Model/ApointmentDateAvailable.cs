namespace ZALREVIA.EAppointments.Model
{
    /// <summary>
    /// Imported with "using static" by CompleteUserDataViewModel; none of its members is used.
    /// </summary>
    public class ApointmentDateAvailable
    {
    }
}
