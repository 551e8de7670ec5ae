namespace ZALREVIA.EAppointments.Model.Asp
{
    /// <summary>
    /// A free "HH:mm" start on the chosen day.
    /// </summary>
    public class AspBranchHours
    {
        public string Time { get; set; }
    }
}
