namespace ZALREVIA.Shared.Views.CustomCalendar;

/// <summary>
/// One day cell of the month grid.
/// </summary>
public class DayView : Button
{
    public DateTime Date { get; init; }
}
