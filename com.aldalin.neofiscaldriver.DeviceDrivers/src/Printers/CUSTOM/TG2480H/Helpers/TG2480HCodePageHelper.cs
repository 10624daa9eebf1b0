/*
 * Turns a printer code table value into a .NET Encoding, so the bytes produced for text match the
 * table the printer was told to use. GetEncoding looks the number up through GetEncodingCodePage
 * and then asks Encoding.GetEncoding for it.
 */
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Helpers
{
    public static class TG2480HCodePageHelper
    {
        public static Encoding GetEncoding(this TG2480HCodePage source)
        {
            return Encoding.GetEncoding(GetEncodingCodePage(source));
        }

        public static int GetEncodingCodePage(this TG2480HCodePage source)
        {
            switch (source)
            {
                case TG2480HCodePage.USA:
                    return 437;

                case TG2480HCodePage.Multilingual:
                    return 850;

                case TG2480HCodePage.Portuguese:
                    return 860;

                case TG2480HCodePage.CanadianFrench:
                    return 863;

                case TG2480HCodePage.Nordic:
                    return 865;

                case TG2480HCodePage.Cyrillic:
                    return 866;

                case TG2480HCodePage.VietnameseStandardCode:
                    return 1258;

                case TG2480HCodePage.WesternEuropean:
                    return 858;

                case TG2480HCodePage.UDP:
                    // UDP is encoded as UTF-8, code page 65001, and not through a single-byte
                    // table.
                    return 65001;

                default:
                    // Any value outside the listed members, such as an arbitrary byte cast to the
                    // enum, throws here, and no encoding is returned.
                    throw new System.NotSupportedException();
            }
        }
    }
}
