/*
 * Holds three text values, set together by the three-argument constructor or one by one through
 * the setters after the parameterless one.
 */
namespace ZALREVIA.Payments.Models
{
    public class TempData
    {
        public TempData() { }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Value3 { get; set; }

        public TempData(string value1, string value2, string value3)
        {
            Value1 = value1;
            Value2 = value2;
            Value3 = value3;
        }
    }
}
