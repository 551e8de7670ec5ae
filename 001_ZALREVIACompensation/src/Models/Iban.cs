namespace ZALREVIA.Compensation.Models
{
    /// <summary>
    /// A bank account of the company into which the compensation can be paid.
    /// </summary>
    public class Iban
    {
        public string IbanNumber { get; set; }
        public string BankCode { get; set; }
        /// <summary>
        /// Whether the user chose this account.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
