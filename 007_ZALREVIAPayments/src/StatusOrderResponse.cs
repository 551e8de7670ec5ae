/*
 * Plain data holders: one order-generation result string and two fee amounts.
 */
namespace ZALREVIA.Payments;

public class GenerateOrderResponse
{

    public string generateOrderResult { get; set; }

}

public class FeesResponse
{
    public double RepublicOfMoldova { get; set; }

    public double AnotherCountry { get; set; }
}
