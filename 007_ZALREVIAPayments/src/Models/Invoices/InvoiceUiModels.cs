/*
 * Holds invoice data in two shapes: InvoiceDetailsModel, a JSON-mapped invoice with nested
 * property, line and destination-account models, and InvoiceDetailsUiModel, flat text fields ready
 * for display. Derived getters replace unset dates with the current UTC time or reformat stored
 * date text as dd.MM.yyyy, and JsonIgnore keeps the first kind out of Newtonsoft serialization.
 */
using ZALREVIA.Payments.Enums;
using Newtonsoft.Json;

namespace ZALREVIA.Payments.Models.Invoices;

public class InvoiceDetailsModel
{
    public string ServiceID { get; set; }
    public string OrderKey { get; set; }
    public string Reason { get; set; }
    public OrderStatus Status { get; set; }
    public DateTime? IssuedAt { get; set; }
    public DateTime? PaidAt { get; set; }
    /// <summary>
    /// An IssuedAt of DateTime.MinValue shows as the current UTC time; null never equals MinValue,
    /// so it passes through as null.
    /// </summary>
    [JsonIgnore]
    public DateTime? IssuedAtDate => IssuedAt == DateTime.MinValue ? DateTime.UtcNow : IssuedAt;
    /// <summary>
    /// Same rule for PaidAt: MinValue becomes now in UTC, and any other value is returned
    /// unchanged.
    /// </summary>
    [JsonIgnore]
    public DateTime? PaidAtDate => PaidAt == DateTime.MinValue ? DateTime.UtcNow : PaidAt;
    public DateTime? DueDate { get; set; }
    public decimal? TotalAmountDue { get; set; }
    public decimal? TotalAmount { get; set; }
    public string Currency { get; set; }
    public bool AllowPartialPayments { get; set; }
    public bool AllowAdvancePayments { get; set; }
    public string CustomerType { get; set; }
    public string CustomerID { get; set; }
    public string CustomerName { get; set; }
    public string InvoiceID { get; set; }
    public bool IsServiceProviderInformed { get; set; }
    public string PaymentID { get; set; }
    public string ServiceIcon { get; set; }

    /// <summary>
    /// Both lists start empty, so they stay non-null when the JSON has no such field.
    /// </summary>
    public List<PropertyModel> Properties { get; set; } = new();
    public List<LineModel> Lines { get; set; } = new();
    public class PropertyModel
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Nullable flags tell an absent value apart from an explicit false.
        /// </summary>
        public bool? IsVisible { get; set; }
        public bool? Modifiable { get; set; }
        public bool? Required { get; set; }
        public string Type { get; set; }
    }

    public class LineModel
    {
        public string LineID { get; set; }
        public string Reason { get; set; }
        public double Amount { get; set; }
        /// <summary>
        /// Per-line flags are nullable, unlike the invoice-level ones, so a line can leave them
        /// unset.
        /// </summary>
        public bool? AllowPartialPayments { get; set; }
        public bool? AllowAdvancePayments { get; set; }
        public List<PropertyModel> Properties { get; set; }
        public DestinationAccountModel DestinationAccount { get; set; }

        public class DestinationAccountModel
        {
            public string ConfigurationCode { get; set; }
            public string BankCode { get; set; }
            public string BankFiscalCode { get; set; }
            public string BankAccount { get; set; }
            public string BeneficiaryName { get; set; }
            public string TreasuryAccountName { get; set; }
            public string TreasuryAccount { get; set; }
        }
    }
}

public class InvoiceDetailsUiModel
{
    public string OrganisationName { get; set; }
    public string NoteTitle { get; set; }
    public string MPayInvoiceNumber { get; set; }
    public string OrderKey { get; set; }
    public string InvoiceUserName { get; set; }
    public string InvoiceUserNameTitle { get; set; }
    public string DateOfCollection { get; set; }
    /// <summary>
    /// DateTime.Parse reads the text with the current culture and throws on null or unparsable
    /// input whenever this getter is read.
    /// </summary>
    public string DateOfCollection_dd_MM_yyyy => DateTime.Parse(DateOfCollection).ToString("dd.MM.yyyy");
    public string PaymentProvider { get; set; }
    public bool PaymentProviderVisible { get; set; }
    public string PaymentDestinationAccountIBAN { get; set; }
    public DateTime PaymentAt { get; set; }
    public string PaymentAtTitle { get; set; }
    public string DateOfTransferToDestination { get; set; }
    /// <summary>
    /// Same parsing rule for the transfer date text.
    /// </summary>
    public string DateOfTransferToDestination_dd_MM_yyyy => DateTime.Parse(DateOfTransferToDestination).ToString("dd.MM.yyyy");
    public string ServiceProviderID { get; set; }
    public string Amount { get; set; }
    public string ServiceIcon { get; set; }
}
