/*
 * Maps string route names to page types for Shell navigation, so navigating to a name such as
 * "ServiceDetailsPage" creates that page; each route name matches its type name.
 */
using ZALREVIA.PublicServices.Views;

namespace ZALREVIA.PublicServices;

public class PublicServicesShellRoutes
{
    public static void RegisterRoutes()
    {
        Routing.RegisterRoute("PublicServicesMainPage", typeof(PublicServicesMainPage));
        Routing.RegisterRoute("MyRequestsPage", typeof(MyRequestsPage));
        Routing.RegisterRoute("MyRequestDetailPage", typeof(MyRequestDetailPage));
        Routing.RegisterRoute("ServiceListPage", typeof(ServiceListPage));
        Routing.RegisterRoute("ServiceDetailsPage", typeof(ServiceDetailsPage));
        Routing.RegisterRoute("SearchPublicServicePage", typeof(SearchPublicServicePage));
    }
}
