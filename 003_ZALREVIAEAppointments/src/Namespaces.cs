// Namespaces that files of the part import and that hold no type of their own: each gets an empty
// marker so that the imports resolve.
namespace ZALREVIA.EAppointments.Helpers { internal static class NamespaceMarker { } }
namespace ZALREVIA.EAppointments.Model.ApiRequests.Appointments { internal static class NamespaceMarker { } }
namespace ZALREVIA.EAppointments.Model.ApiRequests.Users { internal static class NamespaceMarker { } }
namespace ZALREVIA.EAppointments.Model.ApiResponses { internal static class NamespaceMarker { } }
namespace ZALREVIA.EAppointments.Model.ApiResponses.Appointments { internal static class NamespaceMarker { } }
namespace ZALREVIA.EAppointments.Networking.Services { internal static class NamespaceMarker { } }
namespace ZALREVIA.EAppointments.Request { internal static class NamespaceMarker { } }
namespace ZALREVIA.EAppointments.Services.MockServices { internal static class NamespaceMarker { } }
namespace ZALREVIA.EAppointments.Statics { internal static class NamespaceMarker { } }
