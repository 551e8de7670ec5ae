/*
 * Describes an enrollment for display, with the record date also shown as dd.MM.yyyy text.
 */
namespace ZALREVIA.Payments.Models;

public class EnrollmentModel
{
    public string BankName { get; set; }
    public string Iban { get; set; }
    public DateTime RecordDate { get; set; }
    public string RecordDate_dd_MM_yyyy => RecordDate.ToString("dd.MM.yyyy");
    public string ServiceCode { get; set; }
    public string ServiceName { get; set; }
    public string ParentName { get; set; }
    public string ParentCode { get; set; }
    /// <summary>
    /// True for any ParentCode other than exactly "CNAS", including null.
    /// </summary>
    public bool IsSalaryAccount => ParentCode != "CNAS";
}
