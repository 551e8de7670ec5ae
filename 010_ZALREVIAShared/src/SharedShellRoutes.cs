/*
 * Maps two Shell route names to shared page types, so RegisterRoutes must run before navigating by
 * either name.
 */
using ZALREVIA.Shared.Pages;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Shared;

public class SharedShellRoutes
{
    public static void RegisterRoutes()
    {
        Routing.RegisterRoute("UpdatePinPage", typeof(UpdatePinPage));
        Routing.RegisterRoute("DashboardServiceDetailsPage", typeof(DashboardServiceDetailsPage));
    }
}
