/*
 * Holds a single shared client name string for HTTP client lookups.
 */
namespace ZALREVIA.Shared.Constants
{
    public static class HttpClientNames
    {
        public static string ZalreviaHttpClient = "ZalreviaHttpClient";
    }
}
