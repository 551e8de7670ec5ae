/*
 * Pairs a title with a text value, set through the two-argument constructor or the setters.
 */
namespace ZALREVIA.Payments.Models
{
    public class TempInvoiceData
    {
        public TempInvoiceData() { }
        public string Title { get; set; }
        public string Value { get; set; }

        public TempInvoiceData(string title, string value)
        {
            Title = title;
            Value = value;
        }
    }
}
