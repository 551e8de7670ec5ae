/*
 * Describes an electronic signature certificate: holder, organization and position, serial
 * numbers, issuing authority, issue and expiration dates, a boolean validity flag and a status
 * string.
 */
namespace ZALREVIA.Shared.Models.API.Profile;

public class ESignatureModel
{
    public string SerialNumber { get; set; }
    public string CommonName { get; set; }
    public string CertificateSerialNumber { get; set; }
    public string Organization { get; set; }
    public string Position { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime ExpirationDate { get; set; }
    public string CertificationAuthority { get; set; }
    public bool Valability { get; set; }
    public string Status { get; set; }
}
