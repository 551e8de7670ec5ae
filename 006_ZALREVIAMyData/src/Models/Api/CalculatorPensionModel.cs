namespace ZALREVIA.MyData.Src.Models.Api;

/// <summary>
/// The pension estimate; an ErrorCode other than 0 comes with the reason in ErrorText.
/// </summary>
public class CalculatorPensionModel
{
    public int? ErrorCode { get; set; }
    public string ErrorText { get; set; }
    public DateTime PensionDate { get; set; }
    public double TotalContributionPeriod { get; set; }
    public double AverageMonthlyIncome { get; set; }
    public double ContributionPeriod { get; set; }
    public double PensionQuantum { get; set; }
}
