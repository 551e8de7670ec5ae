// Namespaces that files of the part import and that hold no type of their own: each gets an empty
// marker so that the imports resolve.
namespace ZALREVIA.LanguageService { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Controllers.Forms { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Helpers { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Models.Generic { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Models.InvoicePayment { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Models.Requests { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Models.Services { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Network.Base { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Validations { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Validators { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.ViewModels.Auth { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Views.PaymentCompositeViews { internal static class NamespaceMarker { } }
namespace ZALREVIA.Payments.Views.Payments { internal static class NamespaceMarker { } }
