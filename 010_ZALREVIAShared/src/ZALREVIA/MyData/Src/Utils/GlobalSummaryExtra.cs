/*
 * Keeps one shared, process-wide set of summary values in static fields, so every caller reads and
 * writes the same data. Each value has a getter and a setter. The setters store whatever they are
 * given and do no checks. A count of -1, a second item of -1 or the string "-" marks a value that
 * has not been set. ClearData puts every field back to the same values the initializers give, so
 * the two places must stay in step.
 */
using System;

namespace ZALREVIA.MyData.Src.Utils
{
    public static class MyDataSummary
    {
        /// <summary>
        /// The -1 in the second item marks the amount as not yet known; ClearData rebuilds this
        /// exact pair.
        /// </summary>
        static Tuple<int, double> socialInsurance = new(2022, -1);
        /// <summary>
        /// Starts as a fresh model whose amounts are -1 and whose badge count is 0.
        /// </summary>
        static FiscalSituationSummaryModel fiscalSituation = new();
        /// <summary>
        /// Each count starts at -1 rather than 0, so a real zero can be told apart from "not
        /// loaded".
        /// </summary>
        static int contraventions = -1;
        static int immovableProperty = -1;
        static int vehicles = -1;
        static int bussiness = -1;
        static int pledges = -1;
        static int dossiers = -1;
        static int permits = -1;
        static int childrens = -1;
        /// <summary>
        /// Both placeholders, "-" and -1, stand for an unset value until SetBorderCrossing replaces
        /// the pair.
        /// </summary>
        static Tuple<string, int> borderCrossing = new("-", -1);
        static Tuple<int, int> controls = new(-1, -1);

        public static Tuple<int, double> GetSocialInsurance()
        {
            return socialInsurance;
        }

        public static void SetSocialInsurance(Tuple<int, double> data)
        {
            socialInsurance = data;
        }

        /// <summary>
        /// Returns the stored instance itself, so a caller that changes its properties changes the
        /// shared summary until it is replaced.
        /// </summary>
        public static FiscalSituationSummaryModel GetFiscalSituation()
        {
            return fiscalSituation;
        }

        /// <summary>
        /// A null argument is stored as is, and GetFiscalSituation then returns null.
        /// </summary>
        public static void SetFiscalSituation(FiscalSituationSummaryModel model)
        {
            fiscalSituation = model;
        }

        public static int GetContraventions()
        {
            return contraventions;
        }

        public static void SetContraventions(int unpaidContraventions)
        {
            contraventions = unpaidContraventions;
        }

        public static int GetImmovables()
        {
            return immovableProperty;
        }

        public static void SetImmovables(int count)
        {
            immovableProperty = count;
        }

        public static int GetVehicles()
        {
            return vehicles;
        }

        public static void SetVehicles(int count)
        {
            vehicles = count;
        }

        public static int GetBussiness()
        {
            return bussiness;
        }

        public static void SetBussiness(int count)
        {
            bussiness = count;
        }

        public static int GetPledges()
        {
            return pledges;
        }

        public static void SetPledges(int count)
        {
            pledges = count;
        }

        public static int GetDossiers()
        {
            return dossiers;
        }

        public static void SetDossiers(int count)
        {
            dossiers = count;
        }

        public static int GetPermits()
        {
            return permits;
        }

        public static void SetPermits(int count)
        {
            permits = count;
        }

        public static int GetChildrens()
        {
            return childrens;
        }

        public static void SetChildrens(int count)
        {
            childrens = count;
        }

        public static Tuple<string, int> GetBorderCrossing()
        {
            return borderCrossing;
        }

        public static void SetBorderCrossing(Tuple<string, int> data)
        {
            borderCrossing = data;
        }

        public static Tuple<int, int> GetControls()
        {
            return controls;
        }

        public static void SetControls(Tuple<int, int> data)
        {
            controls = data;
        }

        /// <summary>
        /// Builds a new model rather than resetting the old one, so a model a caller fetched
        /// earlier keeps its old values. A new field must be reset here with the same value as its
        /// initializer.
        /// </summary>
        public static void ClearData()
        {
            socialInsurance = new Tuple<int, double>(2022, -1);
            fiscalSituation = new FiscalSituationSummaryModel();
            contraventions = -1;
            immovableProperty = -1;
            vehicles = -1;
            bussiness = -1;
            pledges = -1;
            dossiers = -1;
            permits = -1;
            childrens = -1;
            borderCrossing = new Tuple<string, int>("-", -1);
            controls = new Tuple<int, int>(-1, -1);
        }
    }

    /// <summary>
    /// The amounts default to -1, matching the unset marker the summary uses, while badgeCount
    /// starts at 0.
    /// </summary>
    public class FiscalSituationSummaryModel
    {
        public int badgeCount { get; set; } = 0;
        public int year { get; set; } = 2022;
        public double incomings { get; set; } = -1;
        public double debts { get; set; } = -1;
    }
}
