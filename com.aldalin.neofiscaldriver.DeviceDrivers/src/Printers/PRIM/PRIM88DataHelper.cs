/*
 * Converts values to and from the text fields of PRIM-88 messages. Dates and times become
 * invariant-culture digits, bytes become uppercase hex pairs, and strings pass through unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    /// <summary>
    /// Поля сообщений ПРИМ-88: D - дата ДДММГГ, T - время ЧЧММ, H - байты в шестнадцатеричной записи, S - строка
    /// </summary>
    public static class PRIM88DataHelper
    {
        public static string PrepareDField(DateTime source)
        {
            return source.ToString("ddMMyy", CultureInfo.InvariantCulture);
        }

        public static string PrepareTField(DateTime source)
        {
            // Uses the 24-hour clock without seconds, so 14:07 becomes "1407".
            return source.ToString("HHmm", CultureInfo.InvariantCulture);
        }

        public static string PrepareHField(byte source)
        {
            return PrepareHField(new[] { source });
        }

        public static string PrepareHField(bool source)
        {
            return PrepareHField(source ? (byte)0x01 : (byte)0x00);
        }

        public static string PrepareHField(ushort source)
        {
            // BitConverter uses the machine's byte order, so on a little-endian system 0x1234
            // becomes "3412".
            return PrepareHField(BitConverter.GetBytes(source));
        }

        public static string PrepareHField(byte[] source)
        {
            return string.Concat(source.Select(x => x.ToString("X2")));
        }

        public static byte[] ParseHField(string source)
        {
            // Two characters make one byte. A lone last character is dropped, so "0AF" gives the
            // single byte 0x0A, and a non-hex pair throws FormatException.
            var result = new byte[source.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = byte.Parse(source.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return result;
        }

        public static string ParseSField(string source)
        {
            return source;
        }
    }
}
