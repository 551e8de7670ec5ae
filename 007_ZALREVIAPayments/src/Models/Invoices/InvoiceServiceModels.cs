/*
 * Defines the service-side invoice parts: lines with a reason, amount, property list and
 * destination account, plus name-and-value properties typed as text.
 */
namespace ZALREVIA.Payments.Models.Invoices;

/// <summary>
/// One destination holds both bank account fields and treasury account fields, each as text.
/// </summary>
public class DestinationAccount
{
    public string ConfigurationCode { get; set; }
    public string BankCode { get; set; }
    public string BankFiscalCode { get; set; }
    public string BankAccount { get; set; }
    public string BeneficiaryName { get; set; }
    public string TreasuryAccountName { get; set; }
    public string TreasuryAccount { get; set; }
}

public class Property
{
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Value { get; set; }
    public string Type { get; set; }
}

public class Line
{
    public string LineID { get; set; }
    public string Reason { get; set; }
    public DestinationAccount DestinationAccount { get; set; }
    public List<Property> Properties { get; set; }
    public double Amount { get; set; }
}

/// <summary>
/// Same members as Property; InvoiceConfirmationModel lists Properties while each Line lists
/// Property.
/// </summary>
public class Properties
{
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Value { get; set; }
    public string Type { get; set; }
}
