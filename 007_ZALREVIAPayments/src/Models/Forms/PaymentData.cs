/*
 * Gathers one payment's form state: amounts held as strings (base, simple base, with MPay fee,
 * with bank fee), filled properties, per-beneficiary amounts, invoice and order keys, locality and
 * region names, the service, and the SaveAsTemplate and IsAppleGooglePay flags.
 */
using ZALREVIA.Payments.Models.Templates;
using System.Collections.Generic;

namespace ZALREVIA.Payments.Models.Forms
{
    public class PaymentData
    {
        public string Amount { get; set; }
        public string SimpleBaseAmount { get; set; }
        public string AmountWithMPayFee { get; set; }
        public string AmountWithBankFee { get; set; }
        public List<Prop> Properties { get; set; }
        public List<BeneficiaryAmount> Beneficiaries { get; set; }
        public string InvoiceId { get; set; }
        public bool SaveAsTemplate { get; set; }
        public ServiceModel Service { get; set; }
        public string OrderKey { get; set; }
        public string LocalityName { get; set; }
        public string RegionName { get; set; }
        public bool IsAppleGooglePay { get; set; }
        public List<CustomSelectedItem> CustomSelectedItems { get; set; }
    }
}
