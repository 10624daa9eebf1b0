/*
 * Converts images to base64 PNG strings for the inline `data:` images in the renderers, and
 * performs plain symbol replacement on strings.
 */
using System;
using System.Linq;
using System.Drawing;
using System.IO;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.brasalor.FSCCommons.Classes.Helpers
{
    public static class BillContentRendererHelper
    {
        /// <summary>
        /// The PNG bytes are built in memory and then base64-encoded, so the output always matches
        /// the `image/png` data-URI prefix.
        /// </summary>
        public static string BitmapToBase64String(this Image img)
        {
            return Convert.ToBase64String(BitmapToBytes(img));
        }

        private static byte[] BitmapToBytes(Image img)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// `Replace` substitutes every occurrence. When the symbol is absent, the original string
        /// is returned without calling `Replace`.
        /// </summary>
        public static string ReplaceSymbolWith(this string source, string symbol, string value)
        {
            return source.Contains(symbol) ? source.Replace(symbol, value) : source;
        }
    }
}
