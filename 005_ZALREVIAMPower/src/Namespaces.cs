// Namespaces that files of the part import and that hold no type of their own: each gets an empty
// marker so that the imports resolve.
namespace ZALREVIA.MPower.Common { internal static class NamespaceMarker { } }
namespace ZALREVIA.MPower.Helper { internal static class NamespaceMarker { } }
namespace ZALREVIA.MPower.Payments { internal static class NamespaceMarker { } }
namespace ZALREVIA.MPower.Services { internal static class NamespaceMarker { } }
namespace ZALREVIA.MPower.Resources.Strings { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Resources { internal static class NamespaceMarker { } }
namespace ZALREVIA.MyData.Models { internal static class NamespaceMarker { } }
namespace ZALREVIA.Localization.Resources { internal static class NamespaceMarker { } }
