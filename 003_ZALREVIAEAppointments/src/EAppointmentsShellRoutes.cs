/*
 * Maps string route names to the module's page types in MAUI Shell routing, so that navigating by
 * name creates the matching page. Each name equals its type's name.
 */
using ZALREVIA.EAppointments.Views;
using ZALREVIA.EAppointments.Views.Asp;
using ZALREVIA.EAppointments.Views.MakeAppointmentsFlow;
using Microsoft.Maui.Controls;

namespace ZALREVIA.EAppointments;

public class EAppointmentsShellRoutes
{
    /// <summary>
    /// Call once during startup, before any navigation uses these names. The strings must match
    /// exactly what callers pass to Shell navigation.
    /// </summary>
    public static void RegisterRoutes()
    {
        Routing.RegisterRoute("EAppointmentsMainPage", typeof(EAppointmentsMainPage));
        Routing.RegisterRoute("OrganisationDetailsPage", typeof(OrganisationDetailsPage));

        Routing.RegisterRoute("CitizenSelectPage", typeof(CitizenSelectPage));
        Routing.RegisterRoute("SelectDateForServicePage", typeof(SelectDateForServicePage));
        Routing.RegisterRoute("CompleteUserDataPage", typeof(CompleteUserDataPage));
        Routing.RegisterRoute("AppointmentSuccessfulPage", typeof(AppointmentSuccessfulPage));

        Routing.RegisterRoute("AppointmentsDetailsPage", typeof(AppointmentsDetailsPage));

        // This route name has no Page suffix, so callers must use it exactly as written.
        Routing.RegisterRoute("AspServiceOptions", typeof(AspServiceOptions));
        Routing.RegisterRoute("SelectAspSlotPage", typeof(SelectAspSlotPage));
        Routing.RegisterRoute("AspCompleteUserDataPage", typeof(AspCompleteUserDataPage));
        Routing.RegisterRoute("AspAppointmentSuccessfulPage", typeof(AspAppointmentSuccessfulPage));

    }
} 
