using ZALREVIA.Compensation.ViewModels;
using ZALREVIA.Compensation.Views;

namespace ZALREVIA.Compensation
{
    public class CompensationShellRoutes
    {
        /// <summary>
        /// Called once by the app shell; each string is the one the view models navigate to.
        /// </summary>
        public static void RegisterRoutes()
        {
            Routing.RegisterRoute("CompensationMainPage", typeof(CompensationMainPage));
            Routing.RegisterRoute("CompensationDetailsPage", typeof(CompensationDetailsPage));
            Routing.RegisterRoute("CompensationCompanyInformationPage", typeof(CompensationCompanyInformationPage));
            Routing.RegisterRoute("CompensationBillsPage", typeof(CompensationBillsPage));
            Routing.RegisterRoute("CompensationAccountsPage", typeof(CompensationAccountsPage));
            Routing.RegisterRoute("CompensationConfirmationPage", typeof(CompensationConfirmationPage));
        }
    }
}
