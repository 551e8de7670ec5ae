/*
 * Pairs a beneficiary with a decimal amount and a separate display string.
 */
namespace ZALREVIA.Payments.Models.Forms
{
    public class BeneficiaryAmount
    {
        public Beneficiary Beneficiary { get; set; }
        public decimal Amount { get; set; }
        public string DisplayAmount { get; set; }
    }
}
