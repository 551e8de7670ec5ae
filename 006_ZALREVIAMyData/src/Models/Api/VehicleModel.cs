/*
 * Vehicle record filled from the vehicle list response, with optional insurance and inspection
 * data. Read-only properties build display text from it: a make, model and plate label, a
 * translated yes or no for restrictions, and a translated label for the VehicleRight code.
 */
using System;

namespace ZALREVIA.MyData.Models.Api;

public class VehicleModel
{
    /// <summary>
    /// The null! initial values satisfy nullable analysis, but these properties hold null until
    /// something assigns them.
    /// </summary>
    public string Idnv { get; set; } = null!;
    public string PlateNumber { get; set; } = null!;
    public int Year { get; set; }
    public int VehicleTypeCode { get; set; }
    public string Model {  get; set; }
    public string Make {  get; set; }
    public string Vin {  get; set; }
    public int EngineVolume {  get; set; }
    public int EngineType {  get; set; }
    public string EngineStringType { get; set; }
    public int? VehicleRight {  get; set; }
    public DateTime?RegistrationDate {  get; set; } = null!;
    public string RegistrationDocumentNumber { get; set; } = null!;
    public bool HasRestrictions {  get; set; }
    public InsurancePolicy? InsurancePolicy {  get; set; }
    public TechnicalVerificationReport? TechnicalVerificationReport { get; set; }

    public string VehicleFormattedText
    {
        get
        {
            // A null Make or Model adds nothing, so Make null, Model "X" and plate "B1" give " X
            // B1".
            return this.Make + " " + this.Model + " " + this.PlateNumber;
        }
    }
    public string HasRestrictionsText { get {
            if (!this.HasRestrictions)
            {
                return Shared.Resources.Translations.Translations.No;
            }
            else
            {
                return Shared.Resources.Translations.Translations.Yes;
            }
        } }
    public string RightVehicles
    {
        get
        {
            int? Right = this.VehicleRight;
            if (Right.HasValue)
            {
                // Codes 1 to 5 map to Owner, Lease, Tenant, CoOwner and Loan in that order. A null
                // value or any other code, such as 0 or 6, falls through to "_".
                switch (Right.GetValueOrDefault())
                {
                    case 1:
                        return Shared.Resources.Translations.Translations.Owner;

                    case 2:
                        return Shared.Resources.Translations.Translations.Lease;

                    case 3:
                        return Shared.Resources.Translations.Translations.Tenant;

                    case 4:
                        return Shared.Resources.Translations.Translations.CoOwner;

                    case 5:
                        return Shared.Resources.Translations.Translations.Loan;
                }
            }
            return "_";
        }
    }
  
    
}
