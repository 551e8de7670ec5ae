namespace ZALREVIA.EHealth.Models;

/// <summary>
/// One vaccine dose given to a child, as the vaccine pages show it.
/// </summary>
public class Dose
{
    /// <summary>
    /// The dose's number in the vaccine's series (1 for the first dose).
    /// </summary>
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
