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
                var stream = new MemoryStream(Convert.FromBase64String(base64String));
                // The one decoded stream is captured, so every call to the factory hands back that
                // same stream instance.
                return ImageSource.FromStream(() => stream);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
