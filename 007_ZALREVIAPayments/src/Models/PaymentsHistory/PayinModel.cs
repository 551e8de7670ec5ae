/*
 * Holds a payin entry's name, service code and code.
 */
namespace ZALREVIA.Payments.Models.PaymentsHistory;

public class PayinModel
{
    public string Name { get; set; }
    public string ServiceCode { get; set; }
    public string Code { get; set; }

}
