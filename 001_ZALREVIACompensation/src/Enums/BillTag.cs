/*
 * Defines five tags whose implicit integer values run 0 to 4.
 */
namespace ZALREVIA.Compensation.Enums
{
    public enum BillTag
    {
        Number,
        Nlc,
        Date,
        Cant,
        Sum
    }
}
