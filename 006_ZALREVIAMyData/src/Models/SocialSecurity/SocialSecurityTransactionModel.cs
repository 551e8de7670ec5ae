/*
 * One employer-month row of the social-security register. The hub sums CalculatedContributions
 * over last year's rows into its social insurance tile, turning the decimal sum into a double.
 */
namespace ZALREVIA.MyData.Src.Models.SocialSecurity;

/// <summary>
/// One month of social-security contributions paid by one employer.
/// </summary>
public class SocialSecurityTransactionModel
{
    public string EmployerCode { get; set; }
    public string EmployerName { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public decimal InsuredIncome { get; set; }
    public decimal CalculatedContributions { get; set; }
    public decimal CalculatedBaseContributions { get; set; }
    public decimal IncapacityBenefit { get; set; }
    public decimal Fund { get; set; }
    public string Period { get; set; }
    public string DisplayAmount { get; set; }
}
