/*
 * Wraps a Microsoft.PointOfService PosPrinter bound to the receipt station. The constructor finds
 * the device by logical name, then opens, claims and enables it, retrying with pauses. Printing is
 * synchronous, and each command is followed by a Thread.Sleep pause. Text styling uses UnifiedPOS
 * escape sequences prefixed with ESC|. IsOnline runs a health check and reopens the device when it
 * fails, and Dispose closes it once.
 */
using System;
using System.Threading;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using Microsoft.PointOfService;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.Pos
{
    public class PosReceiptPrinterWrapper : IDisposable
    {
        #region FIELDS        
        /// <summary>
        /// Milliseconds to sleep after each command, and the minimum pause after printed text.
        /// </summary>
        private readonly int commandTimeout;
        /// <summary>
        /// Number of extra Open attempts allowed during construction.
        /// </summary>
        private readonly int reconnectCount;
        /// <summary>
        /// Pause in seconds before each Open retry.
        /// </summary>
        private readonly int reconnectTimeout;

        private readonly PosPrinter printer;
        private readonly PrinterStation stationMode;

        /// <summary>
        /// Retries used in the current Open chain; reset to 0 once Open succeeds.
        /// </summary>
        private int currentReconnectCount;
        private bool isDisposed;
        #endregion

        #region PROPERTIES (PosInherit)
        public int FontCount
        {
            get
            {
                return printer.FontTypefaceList.Length;
            }
        }
        public int LineWidth
        {
            get
            {
                return (int)printer.RecLineWidth;
            }
        }
        public int LineHeight
        {
            get
            {
                return (int)printer.RecLineHeight;
            }
        }
        public int LineChars
        {
            get
            {
                return (int)printer.RecLineChars;
            }
        }
        #endregion

        #region PRINTERSTATUS        
        /// <summary>
        /// Null when the device has no near-end sensor, so callers can tell "not near end" from
        /// "unknown"; the two properties below follow the same rule.
        /// </summary>
        public bool? IsPaperNearEnd
        {
            get
            {
                if(printer.CapRecNearEndSensor)
                    return printer.RecNearEnd;
                else
                    return null;
            }
        }
        public bool? IsCoverOpen
        {
            get
            {
                if(printer.CapCoverSensor)
                    return printer.CoverOpen;
                else
                    return null;
            }
        }
        public bool? IsPaperOut
        {
            get
            {
                if(printer.CapRecEmptySensor)
                    return printer.RecEmpty;
                else
                    return null;
            }
        }
        /// <summary>
        /// Reading this property can close and reopen the device. A failed health check leads to
        /// one reopen without retries, and the result is whether that reopen worked.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                if(CheckConnection())
                    return true;
                else
                    return PerformReconnection();
            }
        }
        public bool IsPrinting
        {
            get
            {
                return printer.State == ControlState.Busy;
            }
        }
        /// <summary>
        /// Checks run in order; a missing cover or paper sensor never blocks printing.
        /// </summary>
        public bool IsReadyToPrint
        {          
            get
            {
                if(!IsOnline)
                    return false;

                if(IsPrinting)
                    return false;

                if(IsCoverOpen.HasValue && IsCoverOpen.Value)
                    return false;

                if(IsPaperOut.HasValue && IsPaperOut.Value)
                    return false;

                return true;
            }
        }        
        public ControlState State
        {
            get
            {
                return printer.State;
            }
        }
        public PowerState PowerState
        {
            get
            {
                return printer.PowerState;
            }
        }
        #endregion

        #region CONSTRUCTOR
        public PosReceiptPrinterWrapper(string logicName, int commandTimeout, int reconnectCount, int reconnectTimeout)
        {
            this.commandTimeout = commandTimeout;
            this.reconnectCount = reconnectCount;
            this.reconnectTimeout = reconnectTimeout;

            PosExplorer explorer = new PosExplorer();

            // The device is created from the entry found by logical name and opened with retries.
            // Settings are applied only after it is open, claimed and enabled.
            printer = (PosPrinter)explorer.CreateInstance(explorer.GetDevice(DeviceType.PosPrinter, logicName));
            Open(canReconnect: true);

            stationMode = PrinterStation.Receipt;
            // Dots mode makes RecLineWidth and RecLineHeight, and so LineWidth and LineHeight,
            // come in printer dots.
            printer.MapMode = MapMode.Dots;
            printer.AsyncMode = false;
        }
        #endregion

        #region PUBLIC PRINT METHODS
        public void PrintString(string text)
        {
            // Sends ESC|N before the text to reset to normal characters and ESC|1lF after it to
            // feed one line.
            PrintStringInternal(text, "N", "1lF");
        }

        public void PrintString(string text, int font)
        {
            // The font index is clamped only when it exceeds the typeface count; with one
            // typeface, font 2 becomes 0. The chosen typeface is selected, the text printed, then
            // typeface 0 restored.
            if(printer.FontTypefaceList.Length < font)
                font = printer.FontTypefaceList.Length - 1;

            PrintStringInternal(string.Empty, font.ToString() + "fT");
            PrintString(text);
            PrintStringInternal(string.Empty, 0.ToString() + "fT");
        }

        public void PrintBoldString(string text)
        {
            // Falls back to plain text when the device reports no bold support; italic below works
            // the same way.
            if(printer.CapRecBold)
                PrintStringInternal(text, "bC", "1lF");
            else
                PrintString(text);
        }

        public void PrintItalicString(string text)
        {
            if(printer.CapRecItalic)
                PrintStringInternal(text, "iC", "1lF");
            else
                PrintString(text);
        }

        public void PrintBitmap(string fileName, int width, int alignment)
        {
            PrintBitmapInternal(fileName, width, alignment);
        }

        public void FeedLines(int count = 1)
        {
            PrintStringInternal(string.Empty, count.ToString() + "lF");
        }

        public void CutPaper(int percent = 100)
        {
            CutPaperInternal(percent);
        }
        #endregion

        #region INTERNAL PRINT METHODS
        private void PrintStringInternal(string text, string beginEscapeParameter = "", string endEscapeParameter = "")
        {
            string withEscape = ToEscape(beginEscapeParameter) + text + ToEscape(endEscapeParameter);
            printer.PrintNormal(stationMode, withEscape);

            // Pauses for the larger of commandTimeout and 1.42 ms per character sent. A
            // 40-character text plus the 3-character ESC|N and the 5-character ESC|1lF is 48
            // characters, giving 68 ms, so a commandTimeout of 100 wins.
            Thread.Sleep((int)Math.Max(commandTimeout, withEscape.Length * 1.42));
        }

        private int CutPaperInternal(int percent)
        {
            // When percent is outside 1..100 or the device cannot cut, it feeds one line and
            // prints a dashed "[ОТРЕЗКА ЧЕКА]" line as wide as the receipt, returning 0.
            if(percent < 1 || percent > 100 || !printer.CapRecPaperCut)
            {
                FeedLines(1);
                PrintStringInternal("[ОТРЕЗКА ЧЕКА]".AlignCenter(printer.RecLineChars, '-'));                
                return 0;
            }
            else
            {
                try
                {
                    printer.CutPaper(percent);
                    
                    Thread.Sleep(commandTimeout);
                    
                    return percent;
                }
                catch(Exception)
                {
                    // A failed cut is retried with percent + 1. A failure at 90 tries 91 and
                    // onward; a failure at 100 reaches 101, which prints the marker and returns 0.
                    // The return value is the percent that worked, or 0.
                    return CutPaperInternal(percent + 1); 
                }
            }
        }

        private void PrintBitmapInternal(string fileName, int width, int alignment)
        {
            // Prints a text notice instead when the device reports no bitmap support.
            if(printer.CapRecBitmap)
            {
                printer.PrintBitmap(stationMode, fileName, width, alignment);

                Thread.Sleep(commandTimeout);
            }
            else
            {
                PrintString("[Печать изображений не поддерживается]");
            }
        }
        #endregion

        #region CONNECTION MANAGMENT
        private bool CheckConnection()
        {
            try
            {
                // ErrorCode.Illegal counts as connected and any other PosControlException as lost;
                // other exception types propagate to the caller.
                printer.CheckHealth(HealthCheckLevel.Internal);
                return true;
            }
            catch(PosControlException e)
            {
                if(e.ErrorCode == ErrorCode.Illegal)
                    return true;

                return false;
            }
        }

        private bool PerformReconnection()
        {
            try
            {
                // Releases the device first if it is still claimed, so the following Open starts
                // from a closed device.
                if(printer.Claimed)
                    Close();

                // No retries here, so any failure lands in the catch below, is logged, and yields
                // false.
                Open(canReconnect: false);

                return true;
            }
            catch(Exception e)
            {
                Log.Error("При попытке восстановить соединение произошла ошибка: \n" + e);
                return false;
            }
        }

        private void Open(bool canReconnect)
        {
            try
            {
                printer.Open();
                // Timeout 0 makes Claim fail at once, not wait, when the device is held elsewhere.
                printer.Claim(timeout: 0);
                printer.DeviceEnabled = true;

                currentReconnectCount = 0;
            }
            catch(PosControlException)
            {
                if(!canReconnect)
                    throw;

                // Retries recurse after a pause and share currentReconnectCount, so construction
                // makes at most reconnectCount + 1 attempts before the last exception is rethrown.
                if(currentReconnectCount < reconnectCount)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(reconnectTimeout));
                    
                    currentReconnectCount++;

                    Log.Info("Производится повторная попытка установки соединения с принтером. Попытка {0}", currentReconnectCount);

                    Open(canReconnect: true);       
                }
                else
                {
                    Log.Info("За отведенное количество попыток, не удалось установить соединение с принтером. Количество попыток {0}", reconnectCount);

                    throw;
                }
            }
        }

        private void Close()
        {
            // Undoes Open in reverse order: disable, release the claim, close.
            printer.DeviceEnabled = false;
            printer.Release();
            printer.Close();
        }
        #endregion

        private static string ToEscape(string parameter)
        {
            // An empty parameter adds nothing; "bC" becomes "\x1B|bC".
            if(parameter.IsNotEmpty())
                return "\x1B|" + parameter;

            return string.Empty;
        }

        public void Dispose()
        {            
            // A second Dispose returns without touching the device.
            if(isDisposed)
                return;

            isDisposed = true;

            Close();
        }      
    }
}
