/*
 * Holds a bank's numeric id and its display name.
 */
namespace ZALREVIA.Payments.Models;
public class BankModel
{
    public int Id { get; set; }
    public string Name { get; set; }
}
