/*
 * Adapts the FPG-1000 driver to the general printer interface, mapping text, feeds, cuts and
 * graphics onto driver calls. Status flags come from a cached ReadStatus result that is null when
 * the read failed. The constructor checks device state, disables automatic cutting and leaves a
 * non-fiscal document open, and all printing goes into that document. A session that printed
 * something ends with the document being closed, reopened and cut. A driver failure with the
 * ERR_R_CLOSED_BON code triggers the same reopen before the driver resends the command.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ {
    public class FPG1000FKZPrinterAdapter : IPrinterAdapter, IDisposable {
        private const string ERR_R_CLOSED_BON = "-111016";
        /// <summary>
        /// Constructor option; it takes effect only together with a paper-near-end status, see
        /// ShouldProcessPaperNearEndStatusOnKnifeCut.
        /// </summary>
        private readonly bool shouldProcessPaperNearEndStatusOnKnifeCut;
        /// <summary>
        /// Set during construction from the ticket settings; ReadFontSettings depends on it.
        /// </summary>
        private LineInfo lineInfo;
        /// <summary>
        /// True once text or graphics have been sent since the last EndPrintingSession that
        /// reopened the document.
        /// </summary>
        private bool printed;

        public bool IsReady {
            // IsPrinting is always false, so readiness reduces to the absence of an error
            // condition.
            get { return !ErrorCondition && !IsPrinting; }
        }

        public bool ErrorCondition {
            // Only offline, cover open, paper out or a failed status read make this true, since
            // KnifeError and Jammed are always false; a null status alone suffices because it
            // makes IsOnline false.
            get { return !(IsOnline && PaperFixated && !KnifeError && !Jammed && !PaperOut) || UnrecoverableError; }
        }

        public bool IsPrinting {
            get { return false; }
        }

        public bool IsOnline {
            // A null cached status means the last ReadStatus threw, see
            // InitializePrinterStatusCache.
            get { return CurrentPrinterStatus != null; }
        }

        public bool PaperFixated {
            get { return !CoverOpen; }
        }

        public bool KnifeError {
            get { return false; }
        }

        public bool Jammed {
            get { return false; }
        }

        public bool PaperOut {
            get { return CurrentPrinterStatus != null && CurrentPrinterStatus.ErrorPrimaryPaperEnd; }
        }

        public bool UnrecoverableError {
            get { return CurrentPrinterStatus == null; }
        }

        public bool CoverOpen {
            get { return CurrentPrinterStatus != null && CurrentPrinterStatus.CoverOpen; }
        }

        public bool CashDrawerOpen {
            get { return false; }
        }

        public bool PaperNearEnd {
            get { return CurrentPrinterStatus != null && CurrentPrinterStatus.PaperNearEnd; }
        }

        protected FPG1000FKZDeviceDriver DeviceDriver { get; private set; }
        /// <summary>
        /// Loads through InitializePrinterStatusCache; every status property reads it via
        /// CurrentPrinterStatus.
        /// </summary>
        protected DataCache<FPG1000FKZByteStatus> PrinterStatusCache { get; private set; }

        protected FPG1000FKZByteStatus CurrentPrinterStatus {
            get { return PrinterStatusCache.Value; }
        }

        protected bool ShouldProcessPaperNearEndStatusOnKnifeCut {
            // True only when the constructor option is on and the device currently reports paper
            // near end.
            get { return shouldProcessPaperNearEndStatusOnKnifeCut && PaperNearEnd; }
        }


        public FPG1000FKZPrinterAdapter(FPG1000FKZDeviceDriver deviceDriver, bool shouldProcessPaperNearEndStatusOnKnifeCut) {
            DeviceDriver = deviceDriver;
            this.shouldProcessPaperNearEndStatusOnKnifeCut = shouldProcessPaperNearEndStatusOnKnifeCut;
            // The cache must exist before InitializeState_Internal runs, because that method reads
            // CurrentPrinterStatus.
            PrinterStatusCache = new DataCache<FPG1000FKZByteStatus>(500, InitializePrinterStatusCache);
            InitializeState_Internal();
        }

        private void InitializeState_Internal() {
            // The handler is attached first so that commands sent later during startup are also
            // covered by the closed-document retry.
            DeviceDriver.NotProcessedCommand += DeviceDriverOnNotProcessedCommand;
            DeviceDriver.Beep(800, 333);

            Log.Debug(new StringBuilder()
                .Append(DeviceDriver.DiagnosticInformation())
                .AppendLine()
                .Append(DeviceDriver.IdentificationInformation())
                .ToString());

            // Startup refuses to continue with a fiscal document open; with a null status this
            // check passes.
            AssertionHelper.AssertFalse(CurrentPrinterStatus != null && CurrentPrinterStatus.FiscalDocumentOpened)
                      .Return("FPG-1000 ФKZ. Открыт фискальный чек его необходимо закрыть");

            var internalSettings = new FPG1000FKZInternalSettings();
            DeviceDriver.ReadSettings(internalSettings);
            // The DFR_needed setting must read "0" and the settings must report online before the
            // adapter can be used.
            AssertionHelper.AssertTrue(internalSettings.DFR_needed.Value == "0").Return("FPG-1000 ФKZ. После последнего Z-отчета есть фискальная операция, необходимо снять Z-отчет");
            AssertionHelper.AssertTrue(internalSettings.IsOnline).Return("FPG-1000 ФKZ. ККМ находится не в онлайн режиме, необходимо привести ККМ к этому состоянию");

            var ticketSettings = new FPG1000FKZTicketSettings();
            DeviceDriver.ReadSettings(ticketSettings);
            // LineInfo must be built here, because ReadFontSettings and the centred warning text
            // use it.
            lineInfo = new LineInfo(ticketSettings);

            var deviceSettings = new FPG1000FKZDeviceSettings {
                                                                  AutoPaperCutting = { Value = "0" }
                                                              };
            // Only AutoPaperCutting is written; the object initializer sets its value to "0"
            // before the write.
            DeviceDriver.WriteSetting(deviceSettings.AutoPaperCutting);

            // The document is opened and cut only when the status is known and no non-fiscal
            // document is open yet; with a null status nothing is opened.
            if (CurrentPrinterStatus != null && !CurrentPrinterStatus.NonFiscalDocumentOpened) {
                DeviceDriver.OpenNonFiscalDocument();
                PerformSafeKnifeCut(PrinterCutMode.FullCut);
            }

            DeviceDriver.Beep(800, 333);
        }

        protected FPG1000FKZByteStatus InitializePrinterStatusCache() {
            try {
                // Any exception is logged and turned into null, which the status properties treat
                // as offline and unrecoverable.
                return DeviceDriver.ReadStatus();
            } catch (Exception ex) {
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(ex);
                return null;
            }
        }

        public IFontSettings ReadFontSettings(PrinterFont font) {
            // All fonts share the line width and character width, and only TOTAL and SHTRIH_2 get
            // twice the height. With condensed print off the regular height is 24, so those fonts
            // report 48. BOLD keeps the regular height although it prints bold.
            ushort lineWidth = lineInfo.PrintableAreaWidth;
            byte charWidth = (byte) lineInfo.Size.Width;
            byte charHeightRegular = (byte) lineInfo.Size.Height;
            byte charHeightDouble = (byte) (charHeightRegular * 2);

            switch (font) {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    return new FontSettings(lineWidth, charWidth, charHeightRegular);

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(lineWidth, charWidth, charHeightDouble);

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(lineWidth, charWidth, charHeightRegular);

                default:
                    return new FontSettings(lineWidth, charWidth, charHeightRegular);
            }
        }

        public void PrintFontString(PrinterFont font, string text) {
            // Marks the session as printed so EndPrintingSession reopens the document. Every font
            // prints left-aligned; TOTAL and SHTRIH_2 add bold and double height, and BOLD and
            // SHTRIH_4 add bold only.
            printed = true;
            switch (font) {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    DeviceDriver.PrintFreeText(text, false, false, false, false, FPG1000FKZAlign.AlignLeft);
                    break;

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    DeviceDriver.PrintFreeText(text, true, false, true, false, FPG1000FKZAlign.AlignLeft);
                    break;

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    DeviceDriver.PrintFreeText(text, true, false, false, false, FPG1000FKZAlign.AlignLeft);
                    break;

                default:
                    DeviceDriver.PrintFreeText(text, false, false, false, false, FPG1000FKZAlign.AlignLeft);
                    break;
            }
        }

        public void FeedNPrintLines(byte linesCount) {
            DeviceDriver.FeedPaper(linesCount);
        }

        public void FeedNDotRows(byte rowsCount) {
        }

        public void PerformKnifeCut(PrinterCutMode cutMode) {
            // Cut modes other than full and partial throw before anything is sent.
            switch (cutMode) {
                case PrinterCutMode.FullCut:
                    DeviceDriver.CutPaper(true);
                    break;

                case PrinterCutMode.PartialCut:
                    DeviceDriver.CutPaper(false);
                    break;

                default:
                    throw new NotSupportedException();
            }

            // After the cut, the document is reopened and the centred warning printed if the
            // option is on and paper is near its end.
            if (ShouldProcessPaperNearEndStatusOnKnifeCut) {
                ReopenNonFiscalDocument("  ******* БУМАГА ЗАКАНЧИВАЕТСЯ *******");
            }
        }

        public void PerformSafeKnifeCut(PrinterCutMode cutMode) {
            // Feeds 5 lines before cutting, the same feed ReopenNonFiscalDocument uses.
            DeviceDriver.FeedPaper(5);
            PerformKnifeCut(cutMode);
        }

        public int GetGraphicLineWidth() {
            // 72 bytes per row, i.e. 576 one-bit pixels, the width LoadGraphic requires.
            return 72;
        }

        public void PrintGraphic(IGraphic graphic) {
            printed = true;
            // The normalized graphic is rendered to a bitmap that is disposed only after both the
            // upload and the print.
            using (Bitmap image = ExtractImage(graphic.Normalize(GetGraphicLineWidth()))) {
                DeviceDriver.LoadGraphic(image);
                DeviceDriver.PrintGraphic();
            }
        }

        public Compabilities GetCompabilities() {
            return new Compabilities();
        }

        public void EndPrintingSession() {
            // Nothing happens if nothing was printed, or while paper-near-end processing is
            // active; in both cases printed is left as it is.
            if (ShouldProcessPaperNearEndStatusOnKnifeCut || !printed) {
                return;
            }

            printed = false;
            ReopenNonFiscalDocument();
        }

        /// <summary>
        /// Close is sent only when the status reports an open non-fiscal document. A new one is
        /// then opened, the optional text is printed centred on the NORMAL line length between
        /// one-line feeds, and the paper is fed 5 lines and fully cut. CutPaper is called on the
        /// driver directly, so PerformKnifeCut's paper-near-end check is not re-entered.
        /// </summary>
        private void ReopenNonFiscalDocument(string text = "") {
            Log.Debug("FPG-1000 ФKZ. Выполняется попытка переоткрытия служебного чека. Текст: [{0}]", text.IfEmpty("NULL"));

            if (CurrentPrinterStatus != null && CurrentPrinterStatus.NonFiscalDocumentOpened) {
                DeviceDriver.CloseNonFiscalDocument();
            }

            DeviceDriver.OpenNonFiscalDocument();
            if (text.IsNotEmpty()) {
                DeviceDriver.FeedPaper(1);
                // Printing goes through PrintFontString, which sets printed to true.
                PrintFontString(PrinterFont.NORMAL, (string) new AlignableString((int) ReadFontSettings(PrinterFont.NORMAL).LineLength, ' ', true).Center(text));
                DeviceDriver.FeedPaper(1);
            }

            DeviceDriver.FeedPaper(5);
            DeviceDriver.CutPaper(true);

            Log.Debug("FPG-1000 ФKZ. Служебный чек успешно переоткрыт.");
        }

        public void Dispose() {
            if (DeviceDriver != null) {
                DeviceDriver.Dispose();
            }
        }

        private Bitmap ExtractImage(IGraphic normalizedGraphic) {
            int lineWidth = GetGraphicLineWidth();
            // 72 × 8 = 576 pixels, one bit per pixel, with one bitmap row per byte row of the
            // graphic.
            int imageWidth = lineWidth * 8;
            byte[][] imageRows = normalizedGraphic.ToArray();

            var image = new Bitmap(imageWidth, imageRows.Length, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            image.SetResolution(203, 203);

            for (int y = 0; y < imageRows.Length; y++) {
                // Each byte goes through Reverse and is then inverted with ~; the cast back to
                // byte keeps the low 8 bits of the int result.
                byte[] line = imageRows[y].Select(x => (byte) ~x.Reverse()).ToArray();

                // One row is locked at a time, so Scan0 points at the start of row y, and
                // line.Length bytes are copied there.
                System.Drawing.Imaging.BitmapData imageData = image.LockBits(new Rectangle(0, y, image.Width, 1), System.Drawing.Imaging.ImageLockMode.ReadWrite, image.PixelFormat);

                Marshal.Copy(line, 0, imageData.Scan0, line.Length);

                image.UnlockBits(imageData);
            }

            return image;
        }

        private void DeviceDriverOnNotProcessedCommand(object sender, FPG1000FKZFailedCommandResultEventArgs e) {
            // Only the ERR_R_CLOSED_BON error is handled: the document is reopened and the driver
            // is asked to resend the failed command. This runs inside the driver's SendCommand, so
            // the reopen commands are sent, and can fail, nested within it. Any other error code
            // leaves Repeat false, and the driver rejects the reply.
            if (e.CommandResult.ErrorCode == ERR_R_CLOSED_BON) {
                e.Repeat = true;
                ReopenNonFiscalDocument();
            }
        }

        private class LineInfo {
            public Size Size { get; private set; }
            public ushort PrintableAreaWidth { get; private set; }

            public LineInfo(FPG1000FKZTicketSettings ticketSettings) {
                // Characters are 12 by 12 dots, with the height doubled to 24 when CondensedPrint
                // is "0". A column count of 48 is reduced to 46, giving a printable width of 46 ×
                // 12 = 552; other counts are used as they are, so 42 gives 504. byte.Parse throws
                // on non-numeric values or on counts above 255.
                int charWidth = 12;
                int charHeight = 12;
                byte columns = byte.Parse(ticketSettings.PrintColumns.Value);
                if (ticketSettings.CondensedPrint.Value == "0") {
                    charHeight *= 2;
                }

                if (columns == 48) {
                    columns -= 2;
                }

                Size = new Size(charWidth, charHeight);
                PrintableAreaWidth = (ushort) (columns * Size.Width);
            }
        }
    }
}
