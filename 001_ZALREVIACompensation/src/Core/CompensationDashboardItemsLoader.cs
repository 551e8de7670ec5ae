using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Compensation.Core
{
    public class CompensationDashboardItemsLoader : IDashboardItemsLoader
    {
        /// <summary>
        /// Adds nothing: the compensation tile depends on the companies' eligibility, which the
        /// dashboard checks itself (DashboardViewModel.CheckCompensationEligible) before adding the
        /// tile, and a tile added here would make that check skip.
        /// </summary>
        public void AddDashboardItems()
        {
        }
    }
}
