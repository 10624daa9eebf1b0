/*
 * Prints a sale's mark data either as a QR-code picture or as bracketed placeholder text. The
 * builder methods set the mode and the target printer before Print. If they are not called, the
 * mode is picture and the printer is the context's.
 */
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.FSCCommons.Classes.Placeholders;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing
{
    /// <summary>
    /// Печать QR-кода метки продажи (данные операции по QRCodeMarkConfiguration): картинкой на ленте,
    /// либо строкой-заполнителем [QR_CODE_MARK:...] в содержимом чека (по ней печатается копия)
    /// </summary>
    public class SellOperationPromoPrinter
    {
        private readonly DeviceContext context;
        private bool printAsString;
        private PrinterDriver printer;

        public SellOperationPromoPrinter(DeviceContext context)
        {
            this.context = context;
            this.printer = context.Printer;
        }

        public SellOperationPromoPrinter SetPrintMode(bool printAsString)
        {
            this.printAsString = printAsString;
            return this;
        }

        public SellOperationPromoPrinter SetPrinter(PrinterDriver printer)
        {
            this.printer = printer;
            return this;
        }

        public void Print(byte[] data)
        {
            // Empty data prints nothing in either mode.
            if (data.IsEmpty())
                return;

            if (printAsString)
            {
                // The bytes are decoded as UTF-8 and enclosed in square brackets after the
                // QR_CODE_MARK code and a colon.
                var mark = "[{0}:{1}]".FillWith(BillContentPlaceholders.QR_CODE_MARK.Code, Encoding.UTF8.GetString(data));

                // WrapSmartTo breaks the mark to the normal-font line length with newline
                // separators. Each piece is then printed as its own normal string.
                foreach (var part in mark.WrapSmartTo(printer.NormalFontLineLength(), "\n").Split('\n'))
                {
                    printer.PrintNormalString(part);
                }
            }
            else
            {
                // The error-correction level and scale come from the mark settings, but the fill
                // factor comes from the general QR-code settings. The inner printer is also set to
                // picture mode and given the same target printer.
                new QRCodePrinter(context)
                    .SetPrintMode(false)
                    .SetPrinter(printer)
                    .SetECCLevel(context.QRCodeMarkConfiguration.ECCLevel)
                    .SetScale(context.QRCodeMarkConfiguration.Scale)
                    .SetGraphicAreaFillFactor(context.QRCodeConfiguration.GraphicAreaFillFactor)
                    .Print(data);
            }
        }
    }
}
