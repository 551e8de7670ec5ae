/*
 * Plain data shapes for debt information. An invoice response carries an order key and a list of
 * debts. Each debt splits into regions, and each region splits into obligations with a type, a sum
 * and an IBAN. A separate payment response pairs an order key with eco codes and a subject id.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace ZALREVIA.MyData.Models.Api
{
    public class DebtsInvoiceResponse
    {
        public string MPayOrderKey { get; set; }
        public List<DebtModel> Debts { get; set; }
    }

    public class DebtObligation
    {
        public int ObligationType { get; set; }
        public decimal DebtSum { get; set; }
        public string Iban { get; set; }
    }

    public class DebtRegion
    {
        public string CuatmCode { get; set; }
        public List<DebtObligation> DebtObligations { get; set; }
    }

    public class DebtModel
    {
        public int BudgetCode { get; set; }
        public int EcoCode { get; set; }
        public bool EcoCodeSpecified { get; set; }
        public List<DebtRegion> DebtRegions { get; set; }
        public decimal TotalDebt { get; set; }
    }

    public class DebtPaymentsResponse
    {
        public string MPayOrderKey { get; set; }
        public List<int> EcoCodes { get; set; }
        public string SubjectId { get; set; }
    }
}
