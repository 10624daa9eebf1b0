using System.Collections.Generic;
using System.Drawing;

namespace com.aldalin.neofiscaldriver.ApplicationCommons.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// The picture's rows as bits, one per pixel from the left: set for a dark pixel (brightness on a
        /// 0–255 scale below the threshold), clear for a light one.
        /// </summary>
        public static IEnumerable<bool[]> ToMonochromePixels(this Bitmap bitmap, int threshold)
        {
            for (var y = 0; y < bitmap.Height; y++)
            {
                var row = new bool[bitmap.Width];
                for (var x = 0; x < bitmap.Width; x++)
                {
                    var color = bitmap.GetPixel(x, y);
                    var brightness = (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
                    row[x] = color.A > 0 && brightness < threshold;
                }
                yield return row;
            }
        }
    }

    public static class ByteArrayConverter
    {
        /// <summary>The 16-bit integer of two bytes, lowest byte first.</summary>
        public static short ToInt16(this byte[] bytes)
        {
            return (short)(bytes[0] | (bytes[1] << 8));
        }
    }
}
