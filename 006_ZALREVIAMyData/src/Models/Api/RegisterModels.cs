/*
 * Plain data shapes for the answers of several registers: border crossings, pledges, permits,
 * enforcement dossiers, linked companies, fines and state inspections. The only behaviour is
 * BussinessModel joining its activities into one line. The list and details view models bind to
 * these shapes directly, and the hub counts them, for example taking unpaid fines by IsPaid and
 * the latest crossing by CrossingDate.
 */
namespace ZALREVIA.MyData.Src.Models.Api;

public class BorderCrossModel
{
    /// <summary>
    /// Not nullable. The hub takes the latest of these as the last crossing, and the list card
    /// formats both the day and the hour from it.
    /// </summary>
    public DateTime CrossingDate { get; set; }
    public string CrossingPoint { get; set; }
    public string CrossingDirection { get; set; }
    public string Country { get; set; }
    public string VehiclePlate { get; set; }
    public string Occupancy { get; set; }
}

/// <summary>
/// A pledge registered on the citizen's goods, with its creditor, the goods and the secured
/// obligations.
/// </summary>
public class PledgeModel
{
    public string Number { get; set; }
    public DateTime? RegistrationDate { get; set; }
    public string Status { get; set; }
    /// <summary>
    /// Creditor and both lists start as empty instances, not null.
    /// </summary>
    public PledgeCreditor Creditor { get; set; } = new();
    public List<PledgeMovable> Movables { get; set; } = new();
    public List<PledgeObligation> Obligations { get; set; } = new();
}

public class PledgeCreditor
{
    public string Name { get; set; }
    public string Idnx { get; set; }
    public string Email { get; set; }
}

public class PledgeMovable
{
    public string Type { get; set; }
    public string Description { get; set; }
    public string Identifier { get; set; }
    public decimal Value { get; set; }
}

public class PledgeObligation
{
    public string Type { get; set; }
    public string Number { get; set; }
    public decimal Amount { get; set; }
    public string Currency { get; set; }
    public DateTime? DueDate { get; set; }
}

public class PermitModel
{
    public string HolderName { get; set; }
    public string AuthorityName { get; set; }
    public string PermitName { get; set; }
    public string PermitNumber { get; set; }
    public DateTime? ValidFrom { get; set; }
    public DateTime? ValidTo { get; set; }
    public string CaseNumber { get; set; }
    public DateTime? PermitDate { get; set; }
    public string LicensedActivity { get; set; }
    public string TeamName { get; set; }
    public bool IsExpired { get; set; }
    public string Status { get; set; }
}

public class DossierModel
{
    public string UniqueNumber { get; set; }
    public string Issuer { get; set; }
    public string Obligation { get; set; }
    public string ProceduralStatus { get; set; }
    public string Bailiff { get; set; }
    public string SystemNumber { get; set; }
    public string ProcedureClassification { get; set; }
    public DateTime? StartDate { get; set; }
}

/// <summary>
/// A company the citizen is linked to, and in what role.
/// </summary>
public class BussinessModel
{
    public string Idno { get; set; }
    public string Name { get; set; }
    public string LegalForm { get; set; }
    public DateTime? RegistrationDate { get; set; }
    public string Status { get; set; }
    public string Address { get; set; }
    public string Role { get; set; }
    public decimal SharePercent { get; set; }
    public List<string> Activities { get; set; } = new();
    /// <summary>
    /// Joins the activities with a comma and a space, so ["A", "B"] gives "A, B". A null Activities
    /// list yields an empty string instead of an exception.
    /// </summary>
    public string ActivitiesText => string.Join(", ", Activities ?? new());
}

/// <summary>
/// A fine; AmountDue is what is left to pay now (half of the fine within its deadline).
/// </summary>
public class ContraventionModel
{
    public string Number { get; set; }
    public DateTime Date { get; set; }
    public string Issuer { get; set; }
    public string Article { get; set; }
    public string Description { get; set; }
    public string Place { get; set; }
    public string VehiclePlate { get; set; }
    public decimal Amount { get; set; }
    public decimal PaidAmount { get; set; }
    public decimal AmountDue { get; set; }
    public DateTime? PaymentDate { get; set; }
    public DateTime? HalfAmountDeadline { get; set; }
    /// <summary>
    /// The hub's fines tile counts only the records where this is false.
    /// </summary>
    public bool IsPaid { get; set; }
    public string Status { get; set; }
}

/// <summary>
/// A state inspection of one of the citizen's companies.
/// </summary>
public class ControlModel
{
    public string Id { get; set; }
    public string Idno { get; set; }
    public string CompanyName { get; set; }
    public string Authority { get; set; }
    public string Type { get; set; }
    public bool Planned { get; set; }
    /// <summary>
    /// The inspection's details page picks its title from this flag: performed or planned.
    /// </summary>
    public bool Performed { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public string Purpose { get; set; }
    public string LegalBasis { get; set; }
    public string Result { get; set; }
    public string Sanctions { get; set; }
}
