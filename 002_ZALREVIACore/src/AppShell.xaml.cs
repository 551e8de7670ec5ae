/*
 * Sets up the app's Shell navigation: after building the shell from XAML, it registers three pages
 * as routes directly, then has each feature module's route class register its own routes, so
 * relative navigation can find those pages by name.
 */
using ZALREVIA.Compensation;
using ZALREVIA.Core.Views;
using ZALREVIA.Documents;
using ZALREVIA.EAppointments;
using ZALREVIA.EHealth;
using ZALREVIA.MPower;
using ZALREVIA.MyData;
using ZALREVIA.Payments;
using ZALREVIA.Profile;
using ZALREVIA.PublicServices;
using ZALREVIA.Shared;

namespace ZALREVIA.Core;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();

        // Register routes for relative navigation
        Routing.RegisterRoute(nameof(MobiSignAuthenticationPage), typeof(MobiSignAuthenticationPage));
        Routing.RegisterRoute(nameof(TermsAndConditionsContentPage), typeof(TermsAndConditionsContentPage));
        // This route uses a fixed string rather than the page's type name, so navigation must use
        // this exact name to reach the QR scanner page.
        Routing.RegisterRoute("QrScannerPageAndroid", typeof(QrScannerPage));

        // Register module routes via modular router files
        DocumentsShellRoutes.RegisterRoutes();
        PaymentsShellRoutes.RegisterRoutes();
        MyDataShellRoutes.RegisterRoutes();
        ProfileShellRoutes.RegisterRoutes();
        SharedShellRoutes.RegisterRoutes();
        PublicServicesShellRoutes.RegisterRoutes();
        EHealthShellRoutes.RegisterRoutes();
        MPowerShellRoutes.RegisterRoutes();
        EAppointmentsShellRoutes.RegisterRoutes();
        CompensationShellRoutes.RegisterRoutes();
    }
}
