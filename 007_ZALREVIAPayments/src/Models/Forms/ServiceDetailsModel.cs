/*
 * Describes a payable service: id, localized name, descriptions, order-key label and provider
 * name, flags for donation, card, partial, advanced and instant payment and availability,
 * category, tags, icon as string and as bytes, provider identifiers and addresses, and an integer
 * currency.
 */
namespace ZALREVIA.Payments.Models.Forms
{
    public class ServiceDetailsModel
    {
        public string ServiceId { get; set; }
        public LocalizedObject Name { get; set; }
        public LocalizedObject Description { get; set; }
        public LocalizedObject ShortDescription { get; set; }
        public LocalizedObject OrderKeyDisplayName { get; set; }
        public LocalizedObject ServiceProviderName { get; set; }
        public bool IsDonation { get; set; }
        /// <summary>
        /// This and ProhibitCardPayment are independent booleans; nothing here makes one imply the
        /// other.
        /// </summary>
        public bool ProhibitCardPaymentForLegalEntities { get; set; }
        public bool ProhibitCardPayment { get; set; }
        public bool AllowPartialPayments { get; set; }
        public bool AllowAdvancedPayments { get; set; }
        public bool EnableInstantPayment { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsGeneric { get; set; }
        public bool IsActiveForZalrevia { get; set; }
        public string Category { get; set; }
        public string Tags { get; set; }
        public string Icon { get; set; }
        public byte[] IconBytes { get; set; }
        public string ServiceProviderIdno { get; set; }
        public bool EnableMultilineOrder { get; set; }
        public string OnlineServiceUrl { get; set; }
        public string ServiceProviderAddress { get; set; }
        public string ServiceProviderUrl { get; set; }
        /// <summary>
        /// Currency is a plain int; no mapping to a currency code is defined here.
        /// </summary>
        public int Currency { get; set; }
    }
}
