/*
 * Adapts the MEBIUS3K adapter to one firmware variant. Initialization replaces the base setup
 * completely and sends a fixed sequence: reset, widest printing area, zero motion units, spacing
 * and margin, line spacing 48, left alignment, Cyrillic character set and barcode size. Text is
 * printed with print-mode flags chosen per abstract font. The flags are set back to all false
 * after emphasized text, so later text is plain. Dot-row feeds are raised to a minimum of six
 * rows.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR
{
    public class MEBIUS3K_v3622_PrinterAdapter : MEBIUS3K_Base_PrinterAdapter
    {
        public MEBIUS3K_v3622_PrinterAdapter(MEBIUS3KDeviceDriver deviceDriver) : base(deviceDriver) { }

        protected override void InitializeState_Internal()
        {
            // base.InitializeState_Internal is not called, so every setting the printer needs has
            // to be in this list.
            DeviceDriver.InitializePrinter();
            // 65535 is the largest ushort value, passed as the printing area width.
            DeviceDriver.SetPrintingAreaWidth(65535);
            DeviceDriver.SetHorizontalAndVerticalMinimumMotionUnits(0, 0);
            DeviceDriver.SetCharacterRightSideSpacing(0);
            DeviceDriver.SetLeftMargin(0);
            DeviceDriver.SetLineSpacing(48); 
            DeviceDriver.SelectJustification(NCR7197Justification.LeftAligned);
            DeviceDriver.SelectInternationalCharacterSet(NCR7197CodePage.Cyrillic);
            DeviceDriver.SetBarcodeWidth(NCR7197BarcodeHorizontalSize.Size2);
            DeviceDriver.SetBarcodeHeight(75);
        }

        public override void PrintFontString(PrinterFont font, string text)
        {
            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    // NORMAL and SHTRIH_1, like the default case, print with every mode flag
                    // false.
                    DeviceDriver.SelectPrintModes(false, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    break;
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    // TOTAL and SHTRIH_2 set the third and fourth mode flags; the reset afterward
                    // stops the style from carrying into later text.
                    DeviceDriver.SelectPrintModes(false, false, true, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    DeviceDriver.SelectPrintModes(false, false, false, false, false);
                    break;
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    // BOLD and SHTRIH_4 set only the fourth mode flag, then reset all flags after
                    // printing.
                    DeviceDriver.SelectPrintModes(false, false, false, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    DeviceDriver.SelectPrintModes(false, false, false, false, false);
                    break;
                default:
                    DeviceDriver.SelectPrintModes(false, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.Print();
                    break;
            }
        }

        public override void FeedNDotRows(byte rowsCount)
        {
            // Requests under six dot rows are raised to six: a request for 2 feeds 6 rows, while
            // 10 passes unchanged to the base.
            if (rowsCount < 6) { rowsCount = 6; }
            base.FeedNDotRows(rowsCount);
        }
    }
}
