/*
 * Inspection report data from the API. ReportAvailable turns IsAvailable into translated Valid or
 * Expired text, without looking at the From or To dates.
 */
using System;

namespace ZALREVIA.MyData.Models.Api;

public class TechnicalVerificationReport
{
    public bool IsAvailable {  get; set; }
    public string Expert { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public string ReportNumber {  get; set; }
    /// <summary>
    /// Starts at 0 rather than null unless something assigns null.
    /// </summary>
    public int? Odometer { get; set; }= 0;
    public double RoadTax {  get; set; }
    public string ReportAvailable
    {
        get
        {
            if (!this.IsAvailable)
            {
                return Shared.Resources.Translations.Translations.Expired;
            }
            return Shared.Resources.Translations.Translations.TextValid;
        }
    }
}
