/*
 * Describes a payment provider by id, name, description and image URL.
 */
namespace ZALREVIA.Payments.Models;
public class PaymentProviderModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ImageUrl { get; set; }
}
