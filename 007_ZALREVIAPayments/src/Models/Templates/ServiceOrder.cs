/*
 * One service and its amount within a payment template's service orders.
 */
namespace ZALREVIA.Payments.Models.Templates;

public class ServiceOrder
{
    public int Id { get; set; }
    public string ServiceId { get; set; }
    public string ServiceName { get; set; }
    public decimal Amount { get; set; }
}
