using ZALREVIA.EHealth.Views;
using Microsoft.Maui.Controls;
using System.Text.Json;

namespace ZALREVIA.EHealth;

public class EHealthShellRoutes
{
    /// <summary>
    /// Registers routes for all routable pages in the EHealth module
    /// </summary>
    public static void RegisterRoutes()
    {
        // Route names must be unique app-wide and match the strings used in Shell navigation
        // calls.
        Routing.RegisterRoute("MainEHealthPage", typeof(MainEHealthPage));
        Routing.RegisterRoute("VaccinesPage", typeof(VaccinesPage));
        Routing.RegisterRoute("VaccineDetailsPage", typeof(VaccineDetailsPage));
    }
}
