/*
 * Internal name and price pair, filled by the two-argument constructor or left at defaults.
 */
namespace ZALREVIA.Payments.Models;
internal class TempCourtService
{
    public double Price { get; set; }
    public string Name { get; set; }

    public TempCourtService() { }
    public TempCourtService(string name, double price)
    {
        Name = name;
        Price = price;
    }



}
