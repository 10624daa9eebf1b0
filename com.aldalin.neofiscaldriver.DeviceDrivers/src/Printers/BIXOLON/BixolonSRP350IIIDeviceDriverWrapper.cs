/*
 * Forwards every call to a BixolonSRP350IIIDeviceDriver unchanged and, after commands that print,
 * feed or cut, blocks until the printer answers a full status query or a time budget runs out.
 * Setting and status calls return as soon as the driver does. Budgets are 50 ms after feeds,
 * raster images and barcodes, 100 ms after QR codes, and 1000 ms after cuts. Text sent through
 * Buffer is not waited on; the wait happens at the next feed or cut.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON {
    using System;
    using System.Diagnostics;
    using System.Text;
    using System.Threading;
    using Enums;
    using Responses.Statuses;

    public class BixolonSRP350IIIDeviceDriverWrapper {
        /// <summary>
        /// The only state; every method reads it, and nothing replaces it after construction.
        /// </summary>
        private readonly BixolonSRP350IIIDeviceDriver deviceDriver;

        public BixolonSRP350IIIDeviceDriverWrapper(BixolonSRP350IIIDeviceDriver deviceDriver) {
            this.deviceDriver = deviceDriver;
        }

        public void InitializePrinter() {
            // Initialization and drawer pulses are forwarded without any status wait.
            deviceDriver.InitializePrinter();
        }

        public void GeneratePulseToOpenCashDrawer(BixolonSRP350IIIDrawer drawer, ushort onTime, ushort offTime) {
            deviceDriver.GeneratePulseToOpenCashDrawer(drawer, onTime, offTime);
        }

        public void PrintAndLineFeed() {
            deviceDriver.PrintAndLineFeed();
            WaitForPrinterStatusResponse(50);
        }

        public void PrintAndFeedNDotRows(byte n) {
            deviceDriver.PrintAndFeedNDotRows(n);
            WaitForPrinterStatusResponse(50);
        }

        public void PrintAndFeedNLines(byte n) {
            deviceDriver.PrintAndFeedNLines(n);
            WaitForPrinterStatusResponse(50);
        }

        public void SetCharacterRightSideSpacing(byte n) {
            deviceDriver.SetCharacterRightSideSpacing(n);
        }

        public void SelectPrintModes(BixolonSRP350IIIFont characterFont = BixolonSRP350IIIFont.B, bool emphasized = false,
                                     bool doubleHigh = false, bool doubleWide = false, bool underlined = false) {
            deviceDriver.SelectPrintModes(characterFont, emphasized, doubleHigh, doubleWide, underlined);
        }

        public void SelectCharacterFont(BixolonSRP350IIIFont characterFont) {
            deviceDriver.SelectCharacterFont(characterFont);
        }

        public void SelectCharacterCodeTable(BixolonSRP350IIICharacterCodeTable characterCodeTable) {
            deviceDriver.SelectCharacterCodeTable(characterCodeTable);
        }

        public void SelectInternationalCharacterSet(BixolonSRP350IIICharacterSet characterSet) {
            deviceDriver.SelectInternationalCharacterSet(characterSet);
        }

        public void SelectJustification(BixolonSRP350IIIJustification justification) {
            deviceDriver.SelectJustification(justification);
        }

        public void SetLeftMargin(ushort n) {
            deviceDriver.SetLeftMargin(n);
        }

        public void SetPrintingAreaWidth(ushort n) {
            deviceDriver.SetPrintingAreaWidth(n);
        }

        public void SetLineSpacing(byte n) {
            deviceDriver.SetLineSpacing(n);
        }

        public void PrintRasterBitImage(BixolonSRP350IIIRasterBitImageMode imageMode, int width, int height, params byte[] graphicData) {
            deviceDriver.PrintRasterBitImage(imageMode, width, height, graphicData);
            WaitForPrinterStatusResponse(50);
        }

        public BixolonSRP350IIIRealTimeFullStatus RealTimeFullStatusTransmission() {
            // Status queries are forwarded without a wait. RealTimeFullStatusTransmission throws
            // when a reply is missing, while the single queries below return null.
            return deviceDriver.RealTimeFullStatusTransmission();
        }

        public BixolonSRP350IIIRealTimePrinterStatus RealTimePrinterStatusTransmission() {
            return deviceDriver.RealTimePrinterStatusTransmission();
        }

        public BixolonSRP350IIIRealTimeOfflineStatus RealTimeOfflineStatusTransmission() {
            return deviceDriver.RealTimeOfflineStatusTransmission();
        }

        public BixolonSRP350IIIRealTimeErrorStatus RealTimeErrorStatusTransmission() {
            return deviceDriver.RealTimeErrorStatusTransmission();
        }

        public BixolonSRP350IIIRealTimePaperStatus RealTimePaperStatusTransmission() {
            return deviceDriver.RealTimePaperStatusTransmission();
        }

        public void PerformPartialKnifeCut() {
            deviceDriver.PerformPartialKnifeCut();
            // Cuts get the longest budget, 1000 ms, so a slow cut allows more status attempts
            // before the wrapper stops waiting.
            WaitForPrinterStatusResponse(1000);
        }

        public void SelectCutModeAndCutPaper(BixolonSRP350IIICutMode cutMode, byte n = 0x00) {
            deviceDriver.SelectCutModeAndCutPaper(cutMode, n);
            WaitForPrinterStatusResponse(1000);
        }

        public void SetPrintingPositionForHRICharacters(BixolonSRP350IIIBarcodeHRIPrintingPosition position = BixolonSRP350IIIBarcodeHRIPrintingPosition.None) {
            deviceDriver.SetPrintingPositionForHRICharacters(position);
        }

        public void SelectFontForHRICharacters(BixolonSRP350IIIFont font = BixolonSRP350IIIFont.A) {
            deviceDriver.SelectFontForHRICharacters(font);
        }

        public void SetBarcodeWidth(BixolonSRP350IIIBarcodeHorizontalSize size = BixolonSRP350IIIBarcodeHorizontalSize.Size3) {
            deviceDriver.SetBarcodeWidth(size);
        }

        public void SetBarcodeHeight(byte value = 0xA2) {
            deviceDriver.SetBarcodeHeight(value);
        }

        public void PrintBarcodeV1(string barcode, BixolonSRP350IIIBarcodeV1Type type) {
            deviceDriver.PrintBarcodeV1(barcode, type);
            WaitForPrinterStatusResponse(50);
        }

        public void PrintBarcodeV2(string barcode, BixolonSRP350IIIBarcodeV2Type type) {
            deviceDriver.PrintBarcodeV2(barcode, type);
            WaitForPrinterStatusResponse(50);
        }

        public void PrintQRCode(BixolonSRP350IIIQRCodeModel model = BixolonSRP350IIIQRCodeModel.Model1,
                                BixolonSRP350IIIQRCodeModuleWidth width = BixolonSRP350IIIQRCodeModuleWidth.x3,
                                BixolonSRP350IIIQRCodeErrorCorrectionLevel errorCorrectionLevel = BixolonSRP350IIIQRCodeErrorCorrectionLevel.L,
                                params byte[] data) {
            deviceDriver.PrintQRCode(model, width, errorCorrectionLevel, data);
            // The QR sequence sends five driver commands but waits only once, after the final
            // print command.
            WaitForPrinterStatusResponse(100);
        }

        public void Buffer(string source) {
            deviceDriver.Buffer(source);
        }

        public void Buffer(int codePage, string source) {
            deviceDriver.Buffer(codePage, source);
        }

        public void Buffer(Encoding encoding, string source) {
            deviceDriver.Buffer(encoding, source);
        }

        /// <summary>
        /// Polls RealTimeFullStatusTransmission until one call returns without an exception. Any
        /// exception, including a missing reply or a failed bit assertion, counts as not ready and
        /// is followed by a 5 ms pause. When the budget is used up the method just returns, so
        /// callers are never told that the printer did not answer.
        /// </summary>
        private void WaitForPrinterStatusResponse(int sleepTimeout) {
            Stopwatch watch = Stopwatch.StartNew();
            // Elapsed time is checked only before each attempt, so one slow query can carry the
            // total wait past sleepTimeout. At least one attempt is always made for a non-negative
            // timeout. With 50 ms and queries that fail at once, roughly ten 5 ms pauses fit.
            while (watch.Elapsed.TotalMilliseconds <= sleepTimeout) {
                try {
                    deviceDriver.RealTimeFullStatusTransmission();
                    // Success ends the wait at once; the returned status itself is discarded.
                    break;
                }
                catch (Exception) {
                    // The pause keeps failed queries from being resent in a tight loop.
                    Thread.Sleep(5);
                }
            }
        }
    }
}
