/*
 * Groups the PayinModel services listed under one salary provider's code and name.
 */
using ZALREVIA.Payments.Models.PaymentsHistory;

namespace ZALREVIA.Payments.Models;

public class SalaryProviderModel
{
    public string Code { get; set; }
    public string Name { get; set; }
    public List<PayinModel> Services { get; set; }
}
