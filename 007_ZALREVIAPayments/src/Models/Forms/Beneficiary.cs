/*
 * Holds one beneficiary detail as a key and value text pair.
 */
namespace ZALREVIA.Payments.Models.Forms;

public class Beneficiary
{
    public string Key { get; set; }
    public string Value { get; set; }
}
