/*
 * Bank account details returned for compensation, with one flag derived from the account type.
 */
namespace ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels
{
    public class CompensationIbanResponse
    {
        public string Number { get; set; }
        public string BankCode { get; set; }
        public string Type { get; set; }
        public string Currency { get; set; }
        public string BankName { get; set; }
        public DateTime OpenDate { get; set; }
        /// <summary>
        /// True only when Type equals the string "2259" exactly. The comparison is ordinal, and a
        /// null Type gives false.
        /// </summary>
        public bool IsEligibleForSalary => Type == "2259";
    }
}
