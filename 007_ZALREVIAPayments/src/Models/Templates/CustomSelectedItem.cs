/*
 * One chosen item as type and value text, read back through PaymentTemplate.CustomSelectList.
 */
namespace ZALREVIA.Payments.Models.Templates;
public class CustomSelectedItem
{
    public string Type { get; set; }
    public string Value { get; set; }
}
