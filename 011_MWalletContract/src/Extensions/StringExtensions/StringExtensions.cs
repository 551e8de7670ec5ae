/*
 * Extension-method wrappers over System.Web.HttpUtility URL encoding and decoding; encoding writes
 * spaces as '+'.
 */
namespace MWallet.Contract.Extensions.StringExtensions
{
    public static class StringExtensions
    {
        public static string UrlEncode(this string text) =>
            System.Web.HttpUtility.UrlEncode(text);

        public static string UrlDecode(this string text) =>
            System.Web.HttpUtility.UrlDecode(text);
    }
}
