/*
 * Describes a bank account by number, bank, type, currency and opening date.
 */
namespace ZALREVIA.Payments.Models;

public class IbanModel
{
    public string Number { get; set; }
    public string BankCode { get; set; }
    public string Type { get; set; }
    public string Currency { get; set; }
    public string BankName { get; set; }
    public DateTime OpenDate { get; set; }
    /// <summary>
    /// Only a Type of exactly "2259" counts as eligible.
    /// </summary>
    public bool IsEligibleForSalary => Type == "2259";
}
