/*
 * Pairs a title with a double value, set by the two-argument constructor or left at defaults.
 */
namespace ZALREVIA.Payments.Models;

public class TempCartField
{
    public string Title { get; set; }
    public double Value { get; set; }
    public TempCartField() { }

    public TempCartField(string title, double value)
    {
        Title = title;
        Value = value;
    }

}
