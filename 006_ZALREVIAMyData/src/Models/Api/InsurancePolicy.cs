/*
 * Holds a policy from the API and builds display text from it: validity from EndDate against the
 * local clock, person type from IsJuridical, and a summary of allowed persons.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALREVIA.MyData.Models.Api;

public class InsurancePolicy
{
    public string Number {  get; set; }
    public string Type { get; set; }
    public string Company { get; set; }
    public List<AllowedPerson>? AllowedPersons { get; set; }
    public bool HasUnlimitedPersons {  get; set; }
    public bool IsJuridical {  get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }

    public bool RCAAvailable
    {
        get
        {
            // Compare is negative only when EndDate is before now, including the time of day, so a
            // policy ending later today still counts as available.
            int Check = DateTime.Compare(this.EndDate, DateTime.Now);
            if (Check < 0)
            {
                return false;
            }
            return true;
        }
    }
    public string RCAAvailableText
    {
        get
        {
            // Uses the same rule as RCAAvailable, returning translated Expired or Valid text.
            int Check = DateTime.Compare(this.EndDate, DateTime.Now);
            if (Check < 0)
            {
                return Shared.Resources.Translations.Translations.Expired;
            }
            return Shared.Resources.Translations.Translations.TextValid;
        }
    }
    public string TypeOfPerson
    {
        get
        {
            if (this.IsJuridical)
            {
                return Shared.Resources.Translations.Translations.LegalPerson;
            }
            return Shared.Resources.Translations.Translations.Individual;
        }
    }
    public string NumberPersonFormatted
    {
        get
        {
            var Nr = "";
            // Expects AllowedPersons to be set here. The text is the unlimited label, the count in
            // parentheses, then the IdNx values joined by commas with no separator after the
            // parenthesis; persons A and B give label + "(2)A,B".
            if (HasUnlimitedPersons) {
                Nr = Shared.Resources.Translations.Translations.InsuranceUnlimited + 
                    "(" + this.AllowedPersons.Count().ToString() + ")";
                if (this.AllowedPersons.Count() > 1)
                {
                    for (int i = 0; i < this.AllowedPersons.Count(); i++)
                    {
                        if (i == 0)
                        {
                            Nr += this.AllowedPersons[0].IdNx;
                        }
                        else
                        {
                            Nr = Nr + "," + this.AllowedPersons[i].IdNx;
                        }
                    }
                }
                else if (this.AllowedPersons.Count() == 1)
                {
                    Nr += this.AllowedPersons[0].IdNx;
                }
                return Nr;
            }
            else
            {
                
                // Limited policies get a fixed literal, not a translated resource, and no person
                // list.
                Nr = "Limitat";
                return Nr;
            }
           

        }
    }

}
