/*
 * Maps each module page to a Shell route named after its class, so navigating with that name opens
 * a new instance of the page type.
 */
using Microsoft.Maui.Controls;

namespace ZALREVIA.MPower;

public class MPowerShellRoutes
{
    /// <summary>
    /// This method has to run before the first navigation to any of these routes, or that
    /// navigation cannot find its route.
    /// </summary>
    public static void RegisterRoutes()
    {
        // nameof yields the bare class name, such as EPowerMainPage, so renaming a page class also
        // changes its route string.
        Routing.RegisterRoute(nameof(Views.EPowerMainPage), typeof(Views.EPowerMainPage));
        Routing.RegisterRoute(nameof(Views.EPowerDetailsPage), typeof(Views.EPowerDetailsPage));
        Routing.RegisterRoute(nameof(Views.OnHoldEmpowermentPage), typeof(Views.OnHoldEmpowermentPage));
        Routing.RegisterRoute(nameof(Views.TypesOfPowersPage), typeof(Views.TypesOfPowersPage));
        Routing.RegisterRoute(nameof(Views.VerifyResultPage), typeof(Views.VerifyResultPage));
        Routing.RegisterRoute(nameof(Views.NewPowerPage), typeof(Views.NewPowerPage));
        Routing.RegisterRoute(nameof(Views.NewPowerStep2Page), typeof(Views.NewPowerStep2Page));
        Routing.RegisterRoute(nameof(Views.NewPowerStep3Page), typeof(Views.NewPowerStep3Page));
        Routing.RegisterRoute(nameof(Views.PowerDraftPage), typeof(Views.PowerDraftPage));
        Routing.RegisterRoute(nameof(Views.SignedPowerPage), typeof(Views.SignedPowerPage));
        Routing.RegisterRoute(nameof(Views.EditDraftPage), typeof(Views.EditDraftPage));
        Routing.RegisterRoute(nameof(Views.SignActionPage), typeof(Views.SignActionPage));
    }
}
