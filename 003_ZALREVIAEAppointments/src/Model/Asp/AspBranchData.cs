namespace ZALREVIA.EAppointments.Model.Asp
{
    /// <summary>
    /// A working day of a branch for a service, with the number of its free slots.
    /// </summary>
    public class AspBranchData
    {
        public string Date { get; set; }
        public DateTime ParsedDate { get; set; }
        public int TimeSLots { get; set; }
    }
}
