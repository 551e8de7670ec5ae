/*
 * Declares a private, sealed state type nested in the page, so only the page's own code can create
 * it.
 */
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.CustomControls;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Resources.Localization;

namespace ZALREVIA.Shared.Pages;

public partial class DashboardServiceDetailsPage : ContentPage
{
    private sealed partial class DetailsState
    {
        /// <summary>
        /// Takes no arguments and does no setup of its own.
        /// </summary>
        public DetailsState()
        {
        }
    }
}
