/*
 * Adapts a Point of Service receipt printer, reached through PosReceiptPrinterWrapper, to the
 * IPrinterAdapter interface. Status properties read the wrapper's sensors; a sensor the device
 * lacks reports null there and counts as false here. Fonts map onto three wrapper calls: plain
 * text, typeface 2, or bold. Graphics are drawn into a 1-bit BMP in the working directory and then
 * printed from that file. Dispose closes the wrapped device.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System;
using System.IO;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.Pos
{
    public class BasicOPOSPrinterAdapter : IPrinterAdapter
    {
        #region FIELDS
        /// <summary>
        /// Directory holding IMAGE_BUFFER.bmp, which every PrintGraphic call writes to again.
        /// </summary>
        private readonly DirectoryInfo workingDirectory;
        private readonly PosReceiptPrinterWrapper printer;
        #endregion

        #region PRINTERSTATUS
        public bool IsReady
        {
            get
            {
                return !ErrorCondition && !IsPrinting;
            }
        }
        public bool ErrorCondition
        {
            get
            {
                return !IsOnline || !PaperFixated || KnifeError || Jammed || PaperOut || UnrecoverableError;
            }
        }
        public bool IsPrinting
        {
            get
            {
                return printer.IsPrinting;
            }
        }

        public bool IsOnline
        {
            get
            {
                // May do more than read: the wrapper runs a health check and tries one reopen when
                // the check fails.
                return printer.IsOnline;
            }
        }
        public bool PaperFixated
        {
            get
            {
                // Derived from the cover sensor only, so an open cover makes ErrorCondition true.
                return !CoverOpen;
            }
        }
        public bool KnifeError
        {
            get
            {
                return false;
            }
        }
        public bool Jammed
        {
            get
            {
                return false;
            }
        }
        public bool PaperOut
        {
            get
            {
                // A device without a paper-empty sensor gives null, which counts as paper present.
                return printer.IsPaperOut.HasValue && printer.IsPaperOut.Value;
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
                return printer.IsCoverOpen.HasValue && printer.IsCoverOpen.Value;                
            }
        }
        public bool CashDrawerOpen
        {
            get
            {
                return false;
            }
        }
        public bool PaperNearEnd
        {
            get
            {
                return printer.IsPaperNearEnd.HasValue && printer.IsPaperNearEnd.Value;
            }
        }
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Creates the directory first, then the wrapper, whose constructor opens and claims the
        /// device. That can sleep between retries and throws when every attempt fails.
        /// </summary>
        public BasicOPOSPrinterAdapter(string logicName, int commandTimeout, int reconnectCount, int reconnectTimeout, DirectoryInfo workingDirectory)
        {
            this.workingDirectory = workingDirectory;
            if(!workingDirectory.Exists)
                workingDirectory.Create();
            printer = new PosReceiptPrinterWrapper(logicName, commandTimeout, reconnectCount, reconnectTimeout);
        }
        #endregion

        #region INTERFACE IMPLEMENTATION
        /// <summary>
        /// All branches return identical metrics. Character width is the integer quotient of line
        /// width by characters per line, e.g. 576 dots over 48 characters gives 12.
        /// </summary>
        public IFontSettings ReadFontSettings(PrinterFont font)
        {            
            switch(font)
            {
                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    return new FontSettings(printableAreaWidth: (ushort)printer.LineWidth, characterWidth: (byte)(printer.LineWidth / printer.LineChars), characterHeight: (byte)printer.LineHeight);
                
                case PrinterFont.SHTRIH_1:
                case PrinterFont.NORMAL:
                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    return new FontSettings(printableAreaWidth: (ushort)printer.LineWidth, characterWidth: (byte)(printer.LineWidth / printer.LineChars), characterHeight: (byte)printer.LineHeight);

                default:
                    return new FontSettings(printableAreaWidth: (ushort)printer.LineWidth, characterWidth: (byte)(printer.LineWidth / printer.LineChars), characterHeight: (byte)printer.LineHeight);
            }                        
        }

        /// <summary>
        /// NORMAL and SHTRIH_1 print plain, TOTAL and SHTRIH_2 select typeface 2, BOLD and SHTRIH_4
        /// print bold; any other font prints plain.
        /// </summary>
        public void PrintFontString(PrinterFont font, string text)
        {
            switch(font)
            {
                case PrinterFont.NORMAL:
                case PrinterFont.SHTRIH_1:
                    printer.PrintString(text);
                    break;

                case PrinterFont.TOTAL:
                case PrinterFont.SHTRIH_2:
                    printer.PrintString(text, 2);
                    break;

                case PrinterFont.BOLD:
                case PrinterFont.SHTRIH_4:
                    printer.PrintBoldString(text);
                    break;

                default:
                    printer.PrintString(text);
                    break;
            }
        }

        public void FeedNPrintLines(byte linesCount)
        {
            printer.FeedLines(linesCount);
        }

        public void FeedNDotRows(byte rowsCount)
        {
        }

        /// <summary>
        /// Full cut asks for 100 percent and partial for 90. The wrapper prints a text marker
        /// instead when the device cannot cut; other modes throw NotSupportedException.
        /// </summary>
        public void PerformKnifeCut(PrinterCutMode cutMode)
        {
            switch(cutMode)
            {
                case PrinterCutMode.FullCut:
                    printer.CutPaper(percent: 100);
                    break;
                case PrinterCutMode.PartialCut:
                    printer.CutPaper(percent: 90);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        public void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            // Feeds two print lines before the cut.
            FeedNPrintLines(2);
            PerformKnifeCut(cutMode);
        }

        /// <summary>
        /// Uses the printer's characters per line as the byte width passed to Normalize.
        /// </summary>
        public int GetGraphicLineWidth()
        {
            return printer.LineChars;
        }

        public void PrintGraphic(IGraphic graphic)
        {
            SaveImageBufferToFile(graphic.Normalize(GetGraphicLineWidth()));
        }

        public Compabilities GetCompabilities()
        {
            return new Compabilities();
        }
        #endregion

        /// <summary>
        /// The bitmap width is the longest row in bytes times 8, so 48-byte rows make 384 pixels.
        /// Each byte is reversed and inverted, because index 0 is black in the default 1bpp
        /// palette. The whole bitmap is locked per row, and each lock is released before the next
        /// lock and before Save. The file is written as BMP, then printed by path with fixed width
        /// and alignment values.
        /// </summary>
        private void SaveImageBufferToFile(IGraphic normalizedGraphic)
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(workingDirectory.ToString(), "IMAGE_BUFFER.bmp"));
            int maxLength = normalizedGraphic.Max(x => x.Length);
            using(Bitmap bitmap = new Bitmap(maxLength * 8, normalizedGraphic.Height, PixelFormat.Format1bppIndexed))
            {
                for(int scanLine = 0; scanLine < normalizedGraphic.Height; scanLine++)
                {
                    byte[] reversedRayBytes = normalizedGraphic[scanLine].Select(x => (byte)~x.Reverse()).ToArray();

                    BitmapData wordBytesOfScanLine = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);

                    Marshal.Copy(reversedRayBytes, 0, wordBytesOfScanLine.Scan0 + scanLine * wordBytesOfScanLine.Stride, reversedRayBytes.Length);

                    bitmap.UnlockBits(wordBytesOfScanLine);
                }

                using(FileStream outputStream = fileInfo.OpenWrite())
                {
                    bitmap.Save(outputStream, ImageFormat.Bmp);
                }
                printer.PrintBitmap(fileInfo.ToString(), width: -11, alignment: -2);
            }
        }

        /// <summary>
        /// Closes the device through the wrapper, which ignores repeated calls.
        /// </summary>
        public void Dispose()
        {
            printer.Dispose();
        }

    }
}
