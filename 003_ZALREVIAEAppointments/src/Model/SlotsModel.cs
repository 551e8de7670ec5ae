namespace ZALREVIA.EAppointments.Model
{
    /// <summary>
    /// A free "HH:mm" slot of one service's calendar on the chosen day.
    /// </summary>
    public class SlotsModel
    {
        public string Name { get; set; }
        public string ServiceCalendarLocationId { get; set; }
    }
}
