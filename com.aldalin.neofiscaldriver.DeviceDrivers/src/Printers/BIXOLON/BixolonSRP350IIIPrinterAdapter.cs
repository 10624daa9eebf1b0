/*
 * Adapts the Bixolon SRP-350III device driver to the IPrinterAdapter contract. On construction it
 * wraps the driver, sets up a status cache whose factory requests a full real-time status, and
 * sends a fixed sequence of setup commands. Every status property reads through that cache; when
 * the fetch fails the cached status is null, every status part is null, and the printer reports
 * itself offline and in error. The printing methods translate fonts, cut modes, graphics, barcodes
 * and QR codes into driver calls, centring images and codes only for that call and going back to
 * left alignment afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Enums;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Responses.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON
{
    public class BixolonSRP350IIIPrinterAdapter : IPrinterAdapter, IDisposable
    {
        protected BixolonSRP350IIIDeviceDriverWrapper DeviceDriver { get; set; }

        /// <summary>
        /// Holds the last full status. Its factory is InitializePrinterFullStatusCache, which
        /// returns null on failure rather than throwing.
        /// </summary>
        protected DataCache<BixolonSRP350IIIRealTimeFullStatus> CurrentPrinterFullStatusCache { get; set; }

        protected BixolonSRP350IIIRealTimeFullStatus CurrentPrinterFullStatus
        {
            get
            {
                return CurrentPrinterFullStatusCache.Value;
            }
        }


        /// <summary>
        /// Each part accessor checks for a null full status, so a failed fetch yields null parts
        /// instead of a NullReferenceException.
        /// </summary>
        protected BixolonSRP350IIIRealTimePrinterStatus CurrentPrinterStatus
        {
            get
            {
                return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PrinterStatus : null;
            }
        }

        protected BixolonSRP350IIIRealTimeOfflineStatus CurrentOfflineStatus
        {
            get
            {
                return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.OfflineStatus : null;
            }
        }

        protected BixolonSRP350IIIRealTimeErrorStatus CurrentErrorStatus
        {
            get
            {
                return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.ErrorStatus : null;
            }
        }

        protected BixolonSRP350IIIRealTimePaperStatus CurrentPaperStatus
        {
            get
            {
                return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PaperStatus : null;
            }
        }






        public bool IsReady
        {
            get
            {
                // IsPrinting is always false here, so readiness depends only on ErrorCondition.
                return !ErrorCondition && !IsPrinting;
            }
        }

        public bool ErrorCondition
        {
            get
            {
                // True when the printer is offline, the cover is open, the cutter flag is set (it
                // is read through both KnifeError and Jammed) or paper is out; UnrecoverableError
                // is always false. Example: the status fetch throws, the full status is null,
                // IsOnline is false, so this is true and IsReady is false.
                return !(IsOnline && PaperFixated && !KnifeError && !UnrecoverableError && !Jammed) || PaperOut;
            }
        }

        public bool IsPrinting
        {
            get
            {
                return false;
            }
        }

        public bool IsOnline
        {
            get
            {
                // Online here means only that all four status parts are present after the last
                // fetch; the printer's own OnlineStatus flag is not read.
                return CurrentPrinterStatus != null && CurrentOfflineStatus != null && CurrentErrorStatus != null && CurrentPaperStatus != null;
            }
        }

        public bool PaperFixated
        {
            get
            {
                return !CoverOpen;
            }
        }

        public bool KnifeError
        {
            get
            {
                return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterErrorOccurred;
            }
        }

        public bool Jammed
        {
            get
            {
                return CurrentErrorStatus != null && CurrentErrorStatus.AutoCutterErrorOccurred;
            }
        }

        public bool PaperOut
        {
            get
            {
                return CurrentPaperStatus != null && CurrentPaperStatus.PaperOut;
            }
        }

        public bool UnrecoverableError
        {
            get
            {
                return false;
            }
        }

        public bool CoverOpen
        {
            get
            {
                return CurrentOfflineStatus != null && CurrentOfflineStatus.CoverOpen;
            }
        }

        public bool CashDrawerOpen
        {
            get
            {
                // The drawer counts as open when its signal is low; without a status it counts as
                // closed.
                return CurrentPrinterStatus != null && !CurrentPrinterStatus.DrawerSignalHigh;
            }
        }

        public bool PaperNearEnd
        {
            get
            {
                return CurrentPaperStatus != null && CurrentPaperStatus.PaperLow;
            }
        }



        public BixolonSRP350IIIPrinterAdapter(BixolonSRP350IIIDeviceDriver deviceDriver)
        {
            this.DeviceDriver = new BixolonSRP350IIIDeviceDriverWrapper(deviceDriver);
            // The factory catches fetch errors itself and returns null, so status properties see
            // null rather than an exception from the driver call.
            this.CurrentPrinterFullStatusCache = new DataCache<BixolonSRP350IIIRealTimeFullStatus>(500d, InitializePrinterFullStatusCache);
            // Setup runs at the end of construction, so a new adapter has already sent
            // initialization and format defaults before any print call.
            this.InitializeState_Internal();
        }



        /// <summary>
        /// Any exception from the driver is written to the trace and error logs and replaced by
        /// null, which the status properties treat as offline.
        /// </summary>
        protected BixolonSRP350IIIRealTimeFullStatus InitializePrinterFullStatusCache()
        {
            try
            {
                return this.DeviceDriver.RealTimeFullStatusTransmission();
            }
            catch (Exception error)
            {
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(error);
                return null;
            }
        }

        /// <summary>
        /// Sends initialization, then these defaults: no extra character spacing, zero left margin,
        /// line spacing 52, left alignment, code page CP866 with the USA character set, font B, and
        /// barcode height 76 at width size 2 with human-readable characters in font A below.
        /// PrintFontString also selects font B, matching this default.
        /// </summary>
        protected void InitializeState_Internal()
        {
            this.DeviceDriver.InitializePrinter();
            this.DeviceDriver.SetCharacterRightSideSpacing(0);
            this.DeviceDriver.SetLeftMargin(0);
            this.DeviceDriver.SetLineSpacing(52);
            this.DeviceDriver.SelectJustification(BixolonSRP350IIIJustification.LeftAligned);
            this.DeviceDriver.SelectCharacterCodeTable(BixolonSRP350IIICharacterCodeTable.CP866);
            this.DeviceDriver.SelectInternationalCharacterSet(BixolonSRP350IIICharacterSet.USA);
            this.DeviceDriver.SelectCharacterFont(BixolonSRP350IIIFont.B);
            this.DeviceDriver.SetBarcodeHeight(76);
            this.DeviceDriver.SetBarcodeWidth(BixolonSRP350IIIBarcodeHorizontalSize.Size2);
            this.DeviceDriver.SelectFontForHRICharacters(BixolonSRP350IIIFont.A);
            this.DeviceDriver.SetPrintingPositionForHRICharacters(BixolonSRP350IIIBarcodeHRIPrintingPosition.Below);
        }



        /// <summary>
        /// Line length is 360 for every font, and the doubled sizes come from 9 by 17. Example:
        /// NORMAL gives width 9 and height 17, TOTAL gives 18 by 34, BOLD gives 18 by 17, and any
        /// other font falls back to 9 by 17.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            UInt16 lineLength = 360;
            byte characterWidth = 9;
            byte lineHeight = 17;

            byte normalCharacterWidth = (byte)(characterWidth * 2);
            byte normalLineHeight = (byte)(lineHeight * 2);

            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    return new FontSettings(lineLength, characterWidth, lineHeight);
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(lineLength, normalCharacterWidth, normalLineHeight);
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(lineLength, normalCharacterWidth, lineHeight);
                default:
                    return new FontSettings(lineLength, characterWidth, lineHeight);
            }
        }


        /// <summary>
        /// Each branch selects print modes, buffers the text and prints it with a line feed. TOTAL
        /// and BOLD then switch back to the plain font B modes used by NORMAL, so the next output
        /// does not keep their settings.
        /// </summary>
        public void PrintFontString(PrinterFont font, string text)
        {
            switch (font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    DeviceDriver.SelectPrintModes(BixolonSRP350IIIFont.B, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    return;
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    DeviceDriver.SelectPrintModes(BixolonSRP350IIIFont.B, false, true, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(BixolonSRP350IIIFont.B, false, false, false, false);
                    return;
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    DeviceDriver.SelectPrintModes(BixolonSRP350IIIFont.B, false, false, true, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    DeviceDriver.SelectPrintModes(BixolonSRP350IIIFont.B, false, false, false, false);
                    return;
                default:
                    DeviceDriver.SelectPrintModes(BixolonSRP350IIIFont.B, false, false, false, false);
                    DeviceDriver.Buffer(text);
                    DeviceDriver.PrintAndLineFeed();
                    return;
            }
        }

        public void FeedNPrintLines(byte linesCount)
        {
            DeviceDriver.PrintAndFeedNLines(linesCount);
        }

        public void FeedNDotRows(byte rowsCount)
        {
            DeviceDriver.PrintAndFeedNDotRows(rowsCount);
        }



        /// <summary>
        /// Cuts without the feed variants. Any cut mode other than full or partial throws
        /// NotSupportedException.
        /// </summary>
        public virtual void PerformKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.SelectCutModeAndCutPaper(BixolonSRP350IIICutMode.FullCut, 0);
                    return;
                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(BixolonSRP350IIICutMode.PartialCut, 0);
                    return;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Same mapping as PerformKnifeCut but using the FeedAndFullCut and FeedAndPartialCut
        /// driver modes; other modes also throw NotSupportedException.
        /// </summary>
        public virtual void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            switch (cutMode)
            {
                case PrinterCutMode.FullCut:
                    DeviceDriver.SelectCutModeAndCutPaper(BixolonSRP350IIICutMode.FeedAndFullCut, 0);
                    return;
                case PrinterCutMode.PartialCut:
                    DeviceDriver.SelectCutModeAndCutPaper(BixolonSRP350IIICutMode.FeedAndPartialCut, 0);
                    return;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Width handed to IGraphic.Normalize in PrintGraphic; overriding it changes the width that
        /// graphics are normalized to.
        /// </summary>
        public virtual int GetGraphicLineWidth()
        {
            return 40;
        }

        public virtual void PrintGraphic(IGraphic graphic)
        {
            var graphicRAM = graphic.Normalize(GetGraphicLineWidth());

            var graphicRows = graphicRAM.ToArray();
            // Rows may differ in length. The widest row sets the raster width, and shorter rows
            // end in zero bytes because each is copied into a fresh array of that width. Example:
            // rows of 3 and 5 bytes give width 5, height 2 and 10 data bytes.
            var imageWidth = graphicRows.Max(x => x.Length);
            var imageHeight = graphicRows.Length;

            var graphicRowData = graphicRows.Aggregate(new List<byte>(), (current, x) =>
            {
                var xytes = new byte[imageWidth];

                x.CopyTo(xytes, 0);

                for (var i = 0; i < xytes.Length; i++)
                {
                    // Every byte, padding included, goes through ByteHelper.Reverse before it is
                    // appended to the raster data.
                    xytes[i] = ByteHelper.Reverse(xytes[i]);
                }

                current.AddRange(xytes);
                return current;
            }).ToArray();

            // Centring applies only to the image; left alignment is restored afterwards to match
            // the default from InitializeState_Internal.
            this.DeviceDriver.SelectJustification(BixolonSRP350IIIJustification.CenterAligned);
            this.DeviceDriver.PrintRasterBitImage(BixolonSRP350IIIRasterBitImageMode.Normal, imageWidth, imageHeight, graphicRowData);
            this.DeviceDriver.SelectJustification(BixolonSRP350IIIJustification.LeftAligned);
        }



        public Compabilities GetCompabilities()
        {
            // Reports every QRCodeScale and QRCodeECCLevel value as supported. PrintQRCode maps
            // them to the Bixolon enums through their Code.
            return new Compabilities
            {
                QRCodeScales = new HashSet<QRCodeScale>(QRCodeScale.Values),
                QRCodeECCLevels = new HashSet<QRCodeECCLevel>(QRCodeECCLevel.Values),
            };
        }

        public void PrintBarcode(byte[] barcode)
        {
            this.DeviceDriver.SelectJustification(BixolonSRP350IIIJustification.CenterAligned);
            // The barcode bytes are converted with ToUInt64 and formatted with at least 12 digits,
            // padded on the left with zeros. For example, 123 becomes 000000000123, which is
            // printed as an EAN-13 barcode.
            this.DeviceDriver.PrintBarcodeV2(barcode.ToUInt64().ToString("000000000000"), BixolonSRP350IIIBarcodeV2Type.JAN13_EAN13);
            this.DeviceDriver.SelectJustification(BixolonSRP350IIIJustification.LeftAligned);
        }

        public void PrintQRCode(byte[] data, QRCodeECCLevel eccLevel, QRCodeScale scale)
        {
            // The Code strings of the scale and the level are turned into the Bixolon enums by
            // EnumHelper.Parse, so each Code has to correspond to a member of those enums.
            var bixolonQRCodeModuleWidth = EnumHelper.Parse<BixolonSRP350IIIQRCodeModuleWidth>(scale.Code);
            var bixolonQRCodeECCLevel = EnumHelper.Parse<BixolonSRP350IIIQRCodeErrorCorrectionLevel>(eccLevel.Code);

            this.DeviceDriver.SelectJustification(BixolonSRP350IIIJustification.CenterAligned);
            this.DeviceDriver.PrintQRCode(BixolonSRP350IIIQRCodeModel.Model2, bixolonQRCodeModuleWidth, bixolonQRCodeECCLevel, data);
            this.DeviceDriver.SelectJustification(BixolonSRP350IIIJustification.LeftAligned);
        }



        public void Dispose()
        {

        }
    }
}
