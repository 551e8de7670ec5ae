/*
 * Carries one enrollment record linking an Idnp, a service code, an IBAN and a payment provider
 * id, with its date as text.
 */
namespace ZALREVIA.Payments.Models;
public class EnrollmentGetModel
{
    public string Idnp { get; set; }
    public string ServiceCode { get; set; }
    public string Iban { get; set; }
    public int PaymentProviderId { get; set; }
    public int Id { get; set; }
    public string Date { get; set; }
}
