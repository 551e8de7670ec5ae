/*
 * Holds a voucher's date as text and its value, null when absent.
 */
namespace ZALREVIA.Payments.Models;

public class VoucherValueModel
{
    public string Date { get; set; }
    public double? Value { get; set; }
}
