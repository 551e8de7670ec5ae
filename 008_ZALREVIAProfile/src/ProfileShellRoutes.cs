/*
 * Maps string route names to profile page types in MAUI Shell's global route table, so code can
 * navigate to a page by name. The static method has to run once at startup, before any such
 * navigation.
 */
using ZALREVIA.Profile.Views;
using ZALREVIA.Profile.Views.SecureSettings;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Profile;

public class ProfileShellRoutes
{
	public static void RegisterRoutes()
	{
		Routing.RegisterRoute("MainProfilePage", typeof(MainProfilePage));
		Routing.RegisterRoute("NotificationsPage", typeof(NotificationsPage));
		Routing.RegisterRoute("NotificationDetailsPage", typeof(NotificationDetailsPage));

		Routing.RegisterRoute("MyContactsPage", typeof(MyContactsPage));
		Routing.RegisterRoute("AppSettingsPage", typeof(AppSettingsPage));
		Routing.RegisterRoute("SecureSettingsPage", typeof(SecureSettingsPage));

		Routing.RegisterRoute("HistoryAccessDataPage", typeof(HistoryAccessDataPage));
		// Navigation must use these strings exactly as written, because a name that differs from
		// the registered one matches no route.
		Routing.RegisterRoute("HistoryAccesDetailsPage", typeof(HistoryAccesDetailsPage));
		Routing.RegisterRoute("ElectronicSignaturePage", typeof(ElectronicSignaturePage));
		Routing.RegisterRoute("ElectronicSignatureDetailsPage", typeof(ElectronicSignatureDetailsPage));

        Routing.RegisterRoute("FaqsPage", typeof(FaqsPage));
        Routing.RegisterRoute("ReportProblemPage", typeof(ReportProblemPage));

        Routing.RegisterRoute("MyCardsPage", typeof(MyCardsPage));

        Routing.RegisterRoute("TermsAndConditionsPage", typeof(TermsAndConditionsPage));
    }
}
