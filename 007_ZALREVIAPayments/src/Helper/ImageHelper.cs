using System;
using System.IO;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Payments.Helper
{
    internal static class ImageHelper
    {
        /// <summary>
        /// Returns null instead of throwing when the text is null or not valid base64.
        /// </summary>
        public static ImageSource Base64ToImageSource(string base64String)
        {
            try
            {
                var bytes = Convert.FromBase64String(base64String);
                // The decoded bytes are captured, so every call to the factory hands back a new
                // stream over them.
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
