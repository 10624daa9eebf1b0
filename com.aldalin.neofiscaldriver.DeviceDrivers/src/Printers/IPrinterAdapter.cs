/*
 * Printer adapter contract. It exposes status flags for readiness, errors, paper, cover, knife and
 * cash drawer, along with text printing by font, paper feed, knife cuts and graphic output.
 * Adapters are disposable.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers {
    using System;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;

    public interface IPrinterAdapter : IDisposable {
        bool IsReady { get; }

        bool IsPrinting { get; }
        bool ErrorCondition { get; }

        bool IsOnline { get; }

        bool PaperFixated { get; }

        bool KnifeError { get; }

        bool Jammed { get; }

        bool PaperOut { get; }

        bool UnrecoverableError { get; }

        bool CoverOpen { get; }

        bool CashDrawerOpen { get; }

        bool PaperNearEnd { get; }

        IFontSettings ReadFontSettings(PrinterFont font);

        void PrintFontString(PrinterFont font, string text);

        /// <summary>
        /// FeedNPrintLines counts text lines, while FeedNDotRows below counts dot rows; both take a
        /// byte, so at most 255 per call.
        /// </summary>
        void FeedNPrintLines(byte linesCount);

        void FeedNDotRows(byte rowsCount);

        /// <summary>
        /// The cut mode is the shared PrinterCutMode, not a model-specific cut enum.
        /// </summary>
        void PerformKnifeCut(PrinterCutMode cutMode);

        void PerformSafeKnifeCut(PrinterCutMode cutMode);

        int GetGraphicLineWidth();

        void PrintGraphic(IGraphic graphic);

        Compabilities GetCompabilities();
    }
}
