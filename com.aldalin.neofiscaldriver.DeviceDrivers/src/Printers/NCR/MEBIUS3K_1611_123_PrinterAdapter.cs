/*
 * Adapts the shared MEBIUS3K printer adapter to one model. Initialization turns on real-time
 * status transmission, runs the base setup, disables the panel buttons and sounds a tone. Both
 * kinds of knife cut go through ExecuteKnifeCut. It prints one single-width space line, sets line
 * spacing to 0, cuts, and then sets line spacing back to 48. Each graphic line is sent as
 * single-density graphics and printed at once.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR
{
    public class MEBIUS3K_1611_123_PrinterAdapter : MEBIUS3K_Base_PrinterAdapter
    {
        public MEBIUS3K_1611_123_PrinterAdapter(MEBIUS3KDeviceDriver deviceDriver) : base(deviceDriver) { }

        protected override void InitializeState_Internal()
        {
            // Real-time status transmission is switched on before the base initialization, and the
            // panel buttons and tone come after it.
            DeviceDriver.RealTimePrinterStatusTransmission();
            base.InitializeState_Internal();
            DeviceDriver.EnableOrDisablePanelButtons(false);
            DeviceDriver.GenerateTone();
        }

        /// <summary>
        /// Maps the abstract cut mode to the plain NCR cut; any value other than FullCut or
        /// PartialCut throws NotSupportedException.
        /// </summary>
        public override void PerformKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    ExecuteKnifeCut(NCR7197CutMode.FullCut);
                    break;
                case PrinterCutMode.PartialCut:
                    ExecuteKnifeCut(NCR7197CutMode.PartialCut);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// The safe variant picks the feed-and-cut NCR modes, so paper is fed before cutting;
        /// unsupported modes throw as in PerformKnifeCut.
        /// </summary>
        public override void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    ExecuteKnifeCut(NCR7197CutMode.FeedAndFullCut);
                    break;
                case PrinterCutMode.PartialCut:
                    ExecuteKnifeCut(NCR7197CutMode.FeedAndPartialCut);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }

        protected void ExecuteKnifeCut(NCR7197CutMode cutMode)
        {
            // The single space is printed in single-width mode so the cut follows a printed line,
            // with line spacing at 0 during the cut.
            DeviceDriver.SelectSingleWideCharacters();
            DeviceDriver.Buffer(" ");
            DeviceDriver.Print();
            DeviceDriver.SetLineSpacing(0);
            DeviceDriver.SelectCutModeAndCutPaper(cutMode, 0);
            DeviceDriver.SetLineSpacing(48);
        }

        protected override void PrintGraphicLine(List<byte> graphicLine)
        {
            // The list is copied to an array for the driver call, and Print pushes that one
            // graphic line out.
            DeviceDriver.SelectSingleDensityGraphics(graphicLine.ToArray());
            DeviceDriver.Print();
        }
    }
}
