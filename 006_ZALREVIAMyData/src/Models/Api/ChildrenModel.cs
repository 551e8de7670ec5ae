/*
 * Shapes the children register's answer for display: a child with its photo, medical status and
 * two document lists, plus the small types those lists hold. PhotoImage turns the base64 Photo
 * into an image source only when asked, and IdentityDocument derives a readable status from its
 * numeric code through StatusDocumentsEnum.
 */
using ZALREVIA.MyData.Src.Utils;

namespace ZALREVIA.MyData.Src.Models.Api;

/// <summary>
/// A minor child of the citizen, with the family doctor, the vaccines given and the child's
/// documents.
/// </summary>
public class ChildrenModel
{
    public string Idnp { get; set; }
    public string Firstname { get; set; }
    public string Lastname { get; set; }
    public string Fullname { get; set; }
    public DateTime? BirthDate { get; set; }
    public string Gender { get; set; }
    public bool IsVaccinated { get; set; }
    /// <summary>
    /// The photo as base64, or null when the register has none.
    /// </summary>
    public string Photo { get; set; }
    /// <summary>
    /// Starts as an empty instance rather than null, and so do both document lists below.
    /// </summary>
    public MedicalStatus MedicalStatus { get; set; } = new();
    public List<IdentityDocument> IdentityDocuments { get; set; } = new();
    public List<ChildDocument> Documents { get; set; } = new();

    /// <summary>
    /// An empty or null Photo gives no image. Otherwise the stream factory decodes the base64 each
    /// time the image source opens a stream, so a malformed string fails then and not when this
    /// property is read.
    /// </summary>
    public ImageSource PhotoImage => string.IsNullOrEmpty(Photo)
        ? null
        : ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Photo)));
}

public class MedicalStatus
{
    public FamilyDoctor FamilyDoctor { get; set; }
    public List<VaccineDose> Vaccines { get; set; } = new();
}

public class FamilyDoctor
{
    public string DoctorName { get; set; }
    public string InstitutionName { get; set; }
}

public class VaccineDose
{
    public int VaccineDoses { get; set; }
    public DateTime? VaccineDate { get; set; }
    public string VaccineName { get; set; }
    public string VaccineType { get; set; }
    public string VaccineProduct { get; set; }
    public string VaccineManufacturer { get; set; }
    public string VaccineCertificateIdentifier { get; set; }
    public string VaccineAdministrationDistrict { get; set; }
    public string VaccineAdministrationLocality { get; set; }
    public string VaccineAdministrationInstitution { get; set; }
}

/// <summary>
/// An identity document; Status is the register's document status code.
/// </summary>
public class IdentityDocument
{
    public string Type { get; set; }
    public string Series { get; set; }
    public string Number { get; set; }
    public DateTime? IssueDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public int Status { get; set; }
    /// <summary>
    /// Computed on every read from Status, so it follows any change of the code.
    /// </summary>
    public string StatusName => StatusDocumentsEnum.GetStatusName(Status);
}

public class ChildDocument
{
    public string Type { get; set; }
    public string Number { get; set; }
    public DateTime? IssueDate { get; set; }
    public string Issuer { get; set; }
}
