/*
 * Simulates a receipt printer by writing everything it is asked to print into a text file and PNG
 * images inside a working directory. The constructor creates that directory if needed and fixes
 * the text file name. Every later call appends to that file, opening and closing it each time, so
 * no stream stays open between calls. Text lines are padded or cut to the font's line length and
 * tagged with font metadata. Feeds, cuts and graphics become centered boxed notes, and graphics
 * are also saved as separate PNG files named by the current time.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;


namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers
{
    public class FilePrinterAdapter : IPrinterAdapter
    {
        #region CONST     
        protected const byte TEXT_LINE_WIDTH = 36;
        /// <summary>
        /// Width of a normalized graphic row in bytes; at eight pixels per byte this makes saved
        /// images 320 pixels wide.
        /// </summary>
        protected const byte GRAPHIC_LINE_WIDTH = 40;
        /// <summary>
        /// Total width in characters of the boxes WRITE_COMMAND_INFO draws, corners included.
        /// </summary>
        protected const byte COMMAND_LINE_WIDTH = 40;
        #endregion

        #region PROPERTIES
        protected DirectoryInfo WorkingDirectory { get; set; }
        protected FileInfo OutputFile { get; set; }
        #endregion

        #region PRINTERSTATUS
        /// <summary>
        /// Always true here, because every status property below is a constant that keeps
        /// ErrorCondition and IsPrinting false.
        /// </summary>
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
        public bool IsPrinting { get { return false; } }
        public bool IsOnline { get { return true; } }
        public bool PaperFixated { get { return true; } }
        public bool KnifeError { get { return false; } }
        public bool Jammed { get { return false; } }
        public bool PaperOut { get { return false; } }
        public bool UnrecoverableError { get { return false; } }
        public bool CoverOpen { get { return false; } }
        public bool CashDrawerOpen { get { return false; } }
        public bool PaperNearEnd { get { return false; } }
        #endregion

        #region CONSTRUCTOR
        public FilePrinterAdapter(DirectoryInfo workingDirectory)
        {
            InitializeWorkingDirectory(workingDirectory);
            InitializeOutputFile("PrinterOutput.txt");        
        }
        #endregion

        #region INITIALIZE           
        /// <summary>
        /// Creates the directory when it is missing, so later writes into it have an existing path.
        /// </summary>
        protected void InitializeWorkingDirectory(DirectoryInfo workingDirectory)
        {
            WorkingDirectory = workingDirectory;
            if(!WorkingDirectory.Exists)
                WorkingDirectory.Create();
        }
        protected void InitializeOutputFile(string fileName)
        {
            // Only builds the path. The file itself is created by the first AppendText call and is
            // never truncated, so output from earlier calls and earlier instances accumulates.
            OutputFile = new FileInfo(Path.Combine(WorkingDirectory.ToString(), fileName));
        }
        #endregion
       
        #region INTERFACE IMPLEMENTATION

        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            // Every font gets the same fixed metrics, 432 dots wide with 12-dot characters; the
            // font argument is not consulted.
            return new FontSettings(printableAreaWidth: 432, characterWidth: 12, characterHeight: 25);         
        }

        /// <summary>
        /// Each written line is exactly the font's line length plus a bracketed font tag; with a
        /// length of 36, "TOTAL" becomes those 5 characters, 31 spaces, then " [" + metadata + "]".
        /// </summary>
        public void PrintFontString(PrinterFont font, string text)
        {
            using (StreamWriter outputStream = OutputFile.AppendText())
            {
            
                // Everything from the first NUL character onward is dropped; a text without NUL is
                // used whole.
                int cutPosition = text.IndexOf('\0');
            
                string normalizeArg = cutPosition != -1 ? text.Substring(0, cutPosition) : text;   // обрезаем строку до нулевого элемента (при его наличии)
            
                // Only '\n' splits lines, so a trailing '\n' yields one last empty line, which is
                // written as a full row of spaces.
                string[] lines = normalizeArg.Split('\n');                                          // разбиваем строку по переводу строки
                    
                foreach(string oneLine in lines)
                {
                    string lineToPrint = oneLine;
                    
                    byte textLineWidth = ReadFontSettings(font).LineLength;

                    if (lineToPrint.Length < textLineWidth)
                    {
                        lineToPrint += new string(' ', textLineWidth - oneLine.Length);             // дополняем строку до нужных символов
                    }

                    else if (lineToPrint.Length > textLineWidth)
                    {
                        lineToPrint = lineToPrint.Substring(0, textLineWidth);                      // обрезаем строку до нужных символов   
                    }

                    lineToPrint += " ["+ font.ToMetadata()+ "]";

                    outputStream.WriteLine(lineToPrint);
                }
            }
        }

        public void FeedNPrintLines(byte linesCount)
        {            
            WRITE_COMMAND_INFO("ПРОМОТКА СТРОК: {0}", linesCount);
        }

        public void FeedNDotRows(byte rowsCount)
        {
            WRITE_COMMAND_INFO("ПРОМОТКА ЛИНИЙ: {0}", rowsCount);
        }

        public void PerformKnifeCut(PrinterCutMode cutMode)
        {
            WRITE_COMMAND_INFO("ОТРЕЗКА: {0}", FetchCutModeDescription(cutMode));
        }

        public void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            WRITE_COMMAND_INFO("ОТРЕЗКА С ПРОМОТКОЙ: {0}", FetchCutModeDescription(cutMode));
        }

        /// <summary>
        /// Maps the two supported cut modes to labels; any other value throws NotSupportedException
        /// before anything is written to the file.
        /// </summary>
        private static string FetchCutModeDescription(PrinterCutMode cutMode)
        {
            switch(cutMode)
            {
                case PrinterCutMode.FullCut:
                    return "ПОЛНАЯ";
                case PrinterCutMode.PartialCut:
                    return "ЧАСТИЧНАЯ";
                default:
                    throw new NotSupportedException();
            }
        }

        public int GetGraphicLineWidth()
        {
            return GRAPHIC_LINE_WIDTH;
        }
        
        public void PrintGraphic(IGraphic graphic)
        {            
            // The name comes from the current time down to milliseconds. The note in the text file
            // shows the same name without ".png", so each image can be matched to its place in the
            // output.
            string oneTimeName = string.Format("{0:ddMMyyyy_HHmmssfff}.png", DateTime.Now);
           
            SAVE_IMAGE_BUFFER(oneTimeName, graphic.Normalize(GetGraphicLineWidth()));

            WRITE_COMMAND_INFO("ГРАФИКА: {0}", Path.GetFileNameWithoutExtension(oneTimeName));
        }

        public Compabilities GetCompabilities()
        {
            return new Compabilities();
        }

        #endregion


        /// <summary>
        /// Writes a three-line box 40 characters wide: a top border of two corners around 38
        /// spaces, then the description with args filled in by FillWith, wrapped in brackets and
        /// centered by AlignCenter, then a matching bottom border.
        /// </summary>
        protected void WRITE_COMMAND_INFO(string commandDescription, params object[] args)
        {
            using(StreamWriter outputStream = OutputFile.AppendText())
            {
                outputStream.WriteLine("┌{0}┐", new string(' ', COMMAND_LINE_WIDTH - 2));
                outputStream.WriteLine(("[" + commandDescription.FillWith(args) + "]").AlignCenter(COMMAND_LINE_WIDTH, ' '));
                outputStream.WriteLine("└{0}┘", new string(' ', COMMAND_LINE_WIDTH - 2));
            }
        }

        /// <summary>
        /// Renders a normalized graphic to a 1-bit PNG. The width is GRAPHIC_LINE_WIDTH bytes times
        /// 8 pixels and the height is the graphic's row count; each row's bytes are copied into the
        /// matching scan line.
        /// </summary>
        protected void SAVE_IMAGE_BUFFER(string fileName, IGraphic normalizedGraphic)
        {
            string fullName = Path.Combine(WorkingDirectory.ToString(), fileName);
            FileInfo fileInfo = new FileInfo(fullName);
            int maxLength = GetGraphicLineWidth();
            using(Bitmap bitmap = new Bitmap(maxLength * 8, normalizedGraphic.Height, PixelFormat.Format1bppIndexed))
            {
                for(int scanLine = 0; scanLine < normalizedGraphic.Height; scanLine++)
                {
                    // Each byte passes through Reverse and is then inverted with ~. In the default
                    // 1bpp palette index 0 is black, so a set printer bit has to become a 0 bit to
                    // show dark.
                    byte[] reversedRayBytes = normalizedGraphic[scanLine].Select(x => (byte)~x.Reverse()).ToArray();
                    
                    // The whole bitmap is locked for every row, and the row goes at Scan0 plus row
                    // times Stride. Each lock is released before the next one and before Save,
                    // because GDI+ refuses to lock a bitmap that is already locked.
                    BitmapData wordBytesOfScanLine = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);

                    Marshal.Copy(reversedRayBytes, 0, wordBytesOfScanLine.Scan0 + scanLine * wordBytesOfScanLine.Stride, reversedRayBytes.Length);

                    bitmap.UnlockBits(wordBytesOfScanLine);
                }

                using(FileStream outputStream = fileInfo.OpenWrite())
                {
                    bitmap.Save(outputStream, ImageFormat.Png);
                }
            }
        }

        /// <summary>
        /// Nothing to release, since each write opens and disposes its own stream.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
