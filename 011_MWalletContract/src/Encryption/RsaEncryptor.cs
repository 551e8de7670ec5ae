using System;
using System.Security.Cryptography;
using System.Text;

namespace MWallet.Contract.Encryption
{
    public static class RsaEncryptor
    {
        /// <summary>
        /// Creates a fresh 2048-bit key pair and returns (private, public), each as a Base64 CSP blob;
        /// the private blob also contains the public parameters.
        /// </summary>
        public static (string, string) GetRsaKeys()
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
            var privateKey = rsa.ExportCspBlob(true);
            var publicKey = rsa.ExportCspBlob(false);

            return (Convert.ToBase64String(privateKey), Convert.ToBase64String(publicKey));
        }

        private static byte[] ToBlob(this string key)
            => Convert.FromBase64String(key);

        /// <summary>
        /// Text is encoded as UTF-8. privateKey must be a Base64 private CSP blob from GetRsaKeys.
        /// </summary>
        public static string SignData(string text, string privateKey)
        {
            var encoding = new UTF8Encoding();
            var data = encoding.GetBytes(text);

            var rsa = new RSACryptoServiceProvider();
            rsa.ImportCspBlob(privateKey.ToBlob());
            var signedData = rsa.SignData(data, new SHA256CryptoServiceProvider());

            return Convert.ToBase64String(signedData);
        }

        /// <summary>
        /// Returns false on a mismatched signature; malformed Base64 in publicKey or signature
        /// throws FormatException instead. Text must be encoded as in SignData.
        /// </summary>
        public static bool VerifyData(string publicKey, string text, string signature)
        {
            var rsa = new RSACryptoServiceProvider();
            var encoding = new UTF8Encoding();

            rsa.ImportCspBlob(publicKey.ToBlob());
            return rsa.VerifyData(encoding.GetBytes(text), new SHA256CryptoServiceProvider(), signature.ToBlob());
        }
    }
}
