/*
 * Shortcuts over PrinterDriver. The NORMAL, TOTAL and BOLD helpers forward to ReadFontSettings and
 * PrintFontString with a fixed font. The aligned overloads read that font's line length and create
 * an AlignableString of that width padded with spaces. They then hand it to the caller's action
 * for layout and print its string conversion. EndPrintingSession acts only when the driver's
 * adapter is an FPG1000FKZPrinterAdapter and does nothing for any other adapter.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers
{
    public static class PrinterDriverExtensions
    {
        /// <summary>
        /// Each LineLength helper calls ReadFontSettings on every call and keeps no value of its
        /// own.
        /// </summary>
        public static byte NormalFontLineLength(this PrinterDriver source)
        {
            return source.ReadNormalFontSettings().LineLength;
        }

        public static byte TotalFontLineLength(this PrinterDriver source)
        {
            return source.ReadTotalFontSettings().LineLength;
        }

        public static byte BoldFontLineLength(this PrinterDriver source)
        {
            return source.ReadBoldFontSettings().LineLength;
        }

        public static byte FontLineLength(this PrinterDriver source, PrinterFont font)
        {
            return source.ReadFontSettings(font).LineLength;
        }

        public static IFontSettings ReadNormalFontSettings(this PrinterDriver source)
        {
            return source.ReadFontSettings(PrinterFont.NORMAL);
        }

        public static IFontSettings ReadTotalFontSettings(this PrinterDriver source)
        {
            return source.ReadFontSettings(PrinterFont.TOTAL);
        }

        public static IFontSettings ReadBoldFontSettings(this PrinterDriver source)
        {
            return source.ReadFontSettings(PrinterFont.BOLD);
        }

        public static void PrintNormalString(this PrinterDriver source, string text)
        {
            source.PrintFontString(PrinterFont.NORMAL, text);
        }

        public static void PrintTotalString(this PrinterDriver source, string text)
        {
            source.PrintFontString(PrinterFont.TOTAL, text);
        }

        public static void PrintBoldString(this PrinterDriver source, string text)
        {
            source.PrintFontString(PrinterFont.BOLD, text);
        }

        /// <summary>
        /// The width is taken from the NORMAL font, so the action lays text out for exactly one
        /// printed line of that font. For example, a LineLength of 48 gives an AlignableString
        /// built with width 48 and space fill. The action must finish filling it before the string
        /// is printed.
        /// </summary>
        public static void PrintNormalString(this PrinterDriver source, Action<AlignableString> textAligningAction)
        {
            var width = source.NormalFontLineLength();
            AlignableString alignableString = new AlignableString(width, ' ', true);

            textAligningAction(alignableString);

            source.PrintNormalString((string)alignableString);
        }

        public static void PrintTotalString(this PrinterDriver source, Action<AlignableString> textAligningAction)
        {
            var width = source.TotalFontLineLength();
            AlignableString alignableString = new AlignableString(width, ' ', true);

            textAligningAction(alignableString);

            source.PrintTotalString((string)alignableString);
        }

        public static void PrintBoldString(this PrinterDriver source, Action<AlignableString> textAligningAction)
        {
            var width = source.BoldFontLineLength();
            AlignableString alignableString = new AlignableString(width, ' ', true);

            textAligningAction(alignableString);

            source.PrintBoldString((string)alignableString);
        }

        /// <summary>
        /// Works the same way as the fixed-font overloads for any font: the width and the printing
        /// both use the same font argument, so the layout matches the line that is printed.
        /// </summary>
        public static void PrintFontString(this PrinterDriver source, PrinterFont font, Action<AlignableString> textAligningAction)
        {
            var width = source.FontLineLength(font);

            AlignableString alignableString = new AlignableString(width, ' ', true);

            textAligningAction(alignableString);

            source.PrintFontString(font, (string)alignableString);
        }

        /// <summary>
        /// Only the FPG1000FKZ adapter has a session to close. For other adapters, or a null
        /// adapter, the cast yields null and the call does nothing.
        /// </summary>
        public static void EndPrintingSession(this PrinterDriver source )
        {
            var adapter = source.PrinterAdapter as FPG1000FKZPrinterAdapter;
            if(adapter != null)
            {
                adapter.EndPrintingSession();
            }
        }
    }
}
