/*
 * Fixed tokens for app links: two link kinds and two query parameter names.
 */
namespace ZALREVIA.Shared.Constants;

public static class AppLinks
{
    public const string Didcomm = "didcomm";
    public const string OfflinePresentation = "op";
    public const string ConsentQueryParam = "c";
    public const string ConsentSignatureQueryParam = "s";
}
