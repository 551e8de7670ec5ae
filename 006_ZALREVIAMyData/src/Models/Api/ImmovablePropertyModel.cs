namespace ZALREVIA.MyData.Src.Models.Api;

/// <summary>
/// A real estate property of the citizen as the cadastre registers it.
/// </summary>
public class ImmovablePropertyModel
{
    public string ImmovableId { get; set; }
    public string CadastralNumber { get; set; }
    public ImmovableAddress Address { get; set; }
    public string Type { get; set; }
    public string Enjoyment { get; set; }
    public string PercentageShare { get; set; }
    public string Area { get; set; }
    public double PropertySize { get; set; }
    public decimal EvaluationPrice { get; set; }
    public DateTime? RegistrationDate { get; set; }
    public bool HasInterdictions { get; set; }
    public string HasInterdictionsText { get; set; }
    public bool IsEditable { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsHiddenByAMLA { get; set; }
    public bool HasPolicyCode { get; set; }
    public string TaxIdentificationNumber { get; set; }
    public string TechnicalBoxNo { get; set; }
    public string Prefecture { get; set; }
    public string Municipality { get; set; }
    public string RequestCreationDate { get; set; }
    public List<ImmovableDocument> Documents { get; set; } = new();
}

/// <summary>
/// The list card shows the address as text, the details page its FullAddress.
/// </summary>
public class ImmovableAddress
{
    public string FullAddress { get; set; }
    public string Region { get; set; }
    public string Locality { get; set; }
    public string Street { get; set; }

    public override string ToString() => FullAddress;
}

/// <summary>
/// A document the ownership comes from.
/// </summary>
public class ImmovableDocument
{
    public string Name { get; set; }
    public string Number { get; set; }
    public DateTime? Date { get; set; }
    public string Issuer { get; set; }
}
