/*
 * Wraps one printer adapter behind a driver that forwards status flags, paper feeds, knife cuts
 * and graphics to it, and adds text layout on top. PrintFontString normalizes line breaks, keeps
 * all lines or only the first, then shortens or splits each line to the font's line length before
 * printing the parts one by one. Barcode, QR code, continue-printing and line-graphic calls are
 * routed by testing the adapter's concrete type, and an adapter with no matching branch gets no
 * output. QR printing first checks the requested error-correction level and module size against
 * the compatibilities the adapter reports. A companion extension class turns fonts into metadata
 * strings and parses them back, including a WITH_FONT|n form for numbered fonts.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Assertions.Assertors;

using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;

using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;

using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.ATOL77F;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.AURAFR01;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers
{
    /// <summary>
    /// Holds a single adapter plus the layout flags that PrintFontString applies; every other
    /// member delegates to that adapter.
    /// </summary>
    public class PrinterDriver
    {
        /// <summary>
        /// The adapter every member forwards to; the setters are protected, so only this class or a
        /// subclass can replace it or change the flags below.
        /// </summary>
        public IPrinterAdapter PrinterAdapter { get; protected set; }
        public PrinterCutMode DefaultPrinterCutMode { get; protected set; }
        /// <summary>
        /// When false, PrintFontString prints only the text before the first line break.
        /// </summary>
        public bool AcceptMultiline { get; protected set; }
        /// <summary>
        /// When true, an over-long line becomes several printed parts; when false it is cut to the
        /// font's line length and the rest is dropped.
        /// </summary>
        public bool SplitOnOverflow { get; protected set; }

        public PrinterDriver(
                IPrinterAdapter printerAdapter,
                bool acceptMultiline,
                bool splitOnOverflow
            )
        {
            PrinterAdapter      = printerAdapter;
            // FullCut is the starting default used by the parameterless cut methods; a subclass
            // may change it through the protected setter.
            DefaultPrinterCutMode = PrinterCutMode.FullCut;
            AcceptMultiline     = acceptMultiline;
            SplitOnOverflow     = splitOnOverflow;
        }

        /// <summary>
        /// Each status flag below reads the adapter anew on every access; nothing is cached in the
        /// driver.
        /// </summary>
        public bool IsReady
        {
            get { return PrinterAdapter.IsReady; }
        }

        public bool IsPrinting
        {
            get { return PrinterAdapter.IsPrinting; }
        }

        public bool ErrorCondition
        {
            get { return PrinterAdapter.ErrorCondition; }
        }

        public bool IsOnline
        {
            get { return PrinterAdapter.IsOnline; }
        }

        public bool PaperFixated
        {
            get { return PrinterAdapter.PaperFixated; }
        }

        public bool KnifeError
        {
            get { return PrinterAdapter.KnifeError; }
        }

        public bool Jammed
        {
            get { return PrinterAdapter.Jammed; }
        }

        public bool PaperOut
        {
            get { return PrinterAdapter.PaperOut; }
        }

        public bool UnrecoverableError
        {
            get { return PrinterAdapter.UnrecoverableError; }
        }

        public bool CoverOpen
        {
            get { return PrinterAdapter.CoverOpen; }
        }

        public bool CashDrawerOpen
        {
            get { return PrinterAdapter.CashDrawerOpen; }
        }

        public bool PaperNearEnd
        {
            get { return PrinterAdapter.PaperNearEnd; }
        }

        public IFontSettings ReadFontSettings(PrinterFont font)
        {
            return PrinterAdapter.ReadFontSettings(font);
        }

        /// <summary>
        /// Lays text out for the given font and prints it part by part. Example with
        /// AcceptMultiline true, SplitOnOverflow false and a 32-character line length: "ab\r\n\r\n"
        /// followed by a 40-character line becomes the lines "ab", "" and the long line, printed as
        /// "ab", " " and the long line's first 32 characters.
        /// </summary>
        public void PrintFontString(PrinterFont font, string text)
        {
            //Нормализуем символ переноса строки
            var normalizedtext = text.Replace("\r\n", "\n");

            // Only the two-character \r\n pair is replaced, so a lone \r stays inside a line as an
            // ordinary character.
            string[] lines;
            if (AcceptMultiline)
            {
                // StringSplitOptions.None keeps empty entries, so blank lines and a trailing break
                // each yield an empty line that is later printed as a space.
                lines = normalizedtext.Split("\n", StringSplitOptions.None);
            }
            else
            {
                // Without multiline support everything from the first \n onward is dropped; text
                // with no break is kept whole.
                var crPos = normalizedtext.IndexOf('\n');
                var firstLine = (crPos >= 0) ? normalizedtext.Substring(0, crPos) : normalizedtext;
                lines = new[] { firstLine };
            }

            // The line length is read once per call from the adapter's settings for this font and
            // applied to every line.
            var maxLineLength = PrinterAdapter.ReadFontSettings(font).LineLength;
            var parts = new List<String>();
            foreach (var line in lines)
            {
                string[] lineParts;
                if(SplitOnOverflow)
                {
                    // The line is handed to the Split(int) extension with the line length, and
                    // every piece it returns is printed as its own line.
                    lineParts = line.Split(maxLineLength).ToArray();
                }
                else
                {
                    // Lines within the limit pass unchanged; longer ones keep only their first
                    // maxLineLength characters.
                    var trimmedLine = (line.Length > maxLineLength) ? line.Substring(0, maxLineLength) : line;
                    lineParts = new [] { trimmedLine };
                }
                // All parts are collected in order before any printing starts, so an exception
                // while reading font settings or splitting occurs before anything reaches the
                // adapter.
                parts.AddRange(lineParts);
            }

            foreach (var line in parts)
            {
                // Empty parts are sent as a single space so that a blank line still reaches the
                // adapter as a printable string.
                PrinterAdapter.PrintFontString(font, line.IsNotEmpty() ? line : " ");
            }
        }

        public void FeedNPrintLines(byte linesCount)
        {
            PrinterAdapter.FeedNPrintLines(linesCount);
        }

        public void FeedNDotRows(byte rowsCount)
        {
            PrinterAdapter.FeedNDotRows(rowsCount);
        }

        /// <summary>
        /// The parameterless cuts use DefaultPrinterCutMode; the overloads pass an explicit mode
        /// straight to the adapter.
        /// </summary>
        public void PerformKnifeCut()
        {
            PerformKnifeCut(DefaultPrinterCutMode);
        }

        public void PerformKnifeCut(PrinterCutMode cutMode)
        {
            PrinterAdapter.PerformKnifeCut(cutMode);
        }

        public void PerformSafeKnifeCut()
        {
            PerformSafeKnifeCut(DefaultPrinterCutMode);
        }

        public void PerformSafeKnifeCut(PrinterCutMode cutMode)
        {
            PrinterAdapter.PerformSafeKnifeCut(cutMode);
        }

        public int GetGraphicLineWidth()
        {
            return PrinterAdapter.GetGraphicLineWidth();
        }

        public void PrintGraphic(IGraphic graphic)
        {
            PrinterAdapter.PrintGraphic(graphic);
        }

        /// <summary>
        /// Only an SHTRIH adapter handles this; with any other adapter the call returns without
        /// doing anything.
        /// </summary>
        public void ContinuePrinting()
        {
            if (!(PrinterAdapter is SHTRIHPrinterAdapter)) { return; }
            ((SHTRIHPrinterAdapter) PrinterAdapter).ContinuePrinting();
        }

        /// <summary>
        /// Dispatches to the PrintBarcode of the adapter's concrete type. Checks run top to bottom
        /// and the first match wins; an adapter of none of these types receives nothing, and no
        /// error is raised.
        /// </summary>
        public void PrintBarcode(byte[] barcode)
        {
            if (PrinterAdapter is SHTRIHPrinterAdapter)
            {
                ((SHTRIHPrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is AURAFR01PrinterAdapter)
            {
                ((AURAFR01PrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is ATOL77FPrinterAdapter)
            {
                ((ATOL77FPrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is SenorGTP180PrinterAdapter)
            {
                ((SenorGTP180PrinterAdapter) PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is CitizenCTS310IIPrinterAdapter)
            {
                ((CitizenCTS310IIPrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is MEBIUS3K_Base_PrinterAdapter)
            {
                ((MEBIUS3K_Base_PrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is RongtaRP328PrinterAdapter)
            {
                ((RongtaRP328PrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is EpsonT88IVPrinterAdapter)
            {
                ((EpsonT88IVPrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is PIRITPrinterAdapter)
            {
                ((PIRITPrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is WindowsPrinterAdapter)
            {
                ((WindowsPrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is BixolonSRP350IIIPrinterAdapter)
            {
                ((BixolonSRP350IIIPrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
            else if (PrinterAdapter is BirchBPT3BPrinterAdapter)
            {
                ((BirchBPT3BPrinterAdapter)PrinterAdapter).PrintBarcode(barcode);
            }
        }

        /// <summary>
        /// Lists exactly the six types that PrintQRCode has a branch for, so adding a QR-capable
        /// adapter means updating both places.
        /// </summary>
        public bool HasNativeQRCodeSupport
        {
            get
            {
                return PrinterAdapter is SenorGTP180PrinterAdapter ||
                       PrinterAdapter is CitizenCTS310IIPrinterAdapter ||
                       PrinterAdapter is EpsonT88IVPrinterAdapter ||
                       PrinterAdapter is PIRITPrinterAdapter ||
                       PrinterAdapter is BixolonSRP350IIIPrinterAdapter ||
                       PrinterAdapter is BirchBPT3BPrinterAdapter;
            }
        }

        /// <summary>
        /// Settings are checked against the adapter's compatibilities before dispatch, whatever the
        /// adapter type; an adapter outside the six branches then gets no output.
        /// </summary>
        public void PrintQRCode(byte[] data, QRCodeECCLevel eccLevel, QRCodeScale scale)
        {
            ValidateQRCodeSettings(eccLevel, scale);

            if (PrinterAdapter is SenorGTP180PrinterAdapter)
            {
                ((SenorGTP180PrinterAdapter) PrinterAdapter).PrintQRCode(data, eccLevel, scale);
            }
            else if (PrinterAdapter is CitizenCTS310IIPrinterAdapter)
            {
                ((CitizenCTS310IIPrinterAdapter) PrinterAdapter).PrintQRCode(data, eccLevel, scale);
            }
            else if (PrinterAdapter is EpsonT88IVPrinterAdapter)
            {
                ((EpsonT88IVPrinterAdapter) PrinterAdapter).PrintQRCode(data, eccLevel, scale);
            }
            else if (PrinterAdapter is PIRITPrinterAdapter)
            {
                ((PIRITPrinterAdapter) PrinterAdapter).PrintQRCode(data, eccLevel, scale);
            }
            else if (PrinterAdapter is BixolonSRP350IIIPrinterAdapter)
            {
                ((BixolonSRP350IIIPrinterAdapter) PrinterAdapter).PrintQRCode(data, eccLevel, scale);
            }
            else if (PrinterAdapter is BirchBPT3BPrinterAdapter)
            {
                ((BirchBPT3BPrinterAdapter)PrinterAdapter).PrintQRCode(data, eccLevel, scale);
            }
        }

        /// <summary>
        /// The ECC level must appear in the adapter's QRCodeECCLevels. Unless the scale is Auto,
        /// the scale must appear in QRCodeScales. Each check reports through the assertion chain
        /// with a message that lists the allowed values joined by commas.
        /// </summary>
        public void ValidateQRCodeSettings(
                    QRCodeECCLevel eccLevel,
                    QRCodeScale scale
                )
        {
            AssertionHelper
                .AssertIsNotNull(eccLevel)
                .Return("Должен быть указан уровень коррекции ошибок при печати QR-кода");

            AssertionHelper
                .AssertIsNotNull(scale)
                .Return("Должен быть указан размер графического модуля при печати QR-кода");

            // Compatibilities are fetched from the adapter on every validation; the null check
            // guards the two list lookups that follow.
            var compabilities = PrinterAdapter.GetCompabilities();

            AssertionHelper
                .AssertIsNotNull(compabilities)
                .Return("Настройки совместимости должны быть определены для печатаемого устройства");

            var supportedECCLevels = compabilities.QRCodeECCLevels;
            AssertionHelper
                .AssertTrue(
                    supportedECCLevels.Contains(eccLevel)
                )
                .Return(
                    "Печатаемое устройство не поддерживает уровень коррекции ошибок при печати QR-кода, равное '{0}'. Доступные значения: {1}"
                        .FillWith(eccLevel, string.Join(",", supportedECCLevels))
                );


            // Auto is accepted without consulting QRCodeScales, even when that list does not
            // contain it.
            if (scale == QRCodeScale.Auto) { return; }

            var supportedScales = compabilities.QRCodeScales;
            AssertionHelper
                .AssertTrue(supportedScales.Contains(scale))
                .Return(
                    "Печатаемое устройство не поддерживает размер графического модуля при печати QR-кода, равный '{0}'. Доступные значения: {1}"
                        .FillWith(scale.Value, string.Join(",", supportedScales))
                );
        }

        /// <summary>
        /// As with ContinuePrinting, only an SHTRIH adapter prints the line; repeatCount and
        /// graphicInfo are passed through unchanged, and other adapters ignore the call.
        /// </summary>
        public void PrintLine(short repeatCount, byte[] graphicInfo)
        {
            if (!(PrinterAdapter is SHTRIHPrinterAdapter)) { return; }
            ((SHTRIHPrinterAdapter) PrinterAdapter).PrintLine(repeatCount, graphicInfo);
        }
    }

    /// <summary>
    /// Converts fonts to and from their metadata text. ToMetadata writes the enum name, which
    /// ParseMetadata reads back through its first branch.
    /// </summary>
    public static class FontMetadataExtensions
    {
        public static string ToMetadata(this PrinterFont source)
        {
            return source.ToString();
        }

        public static PrinterFont ParseMetadata(this String source)
        {
            PrinterFont result;
            // Matches enum names ignoring case. Enum.TryParse also accepts numeric text such as
            // "2", returning that value even if no member has it.
            if (Enum.TryParse(source, true, out result))
            {
                return result;
            }

            // Text that is not an exact name but starts with BOLD in any case, such as
            // "bold_large", maps to BOLD.
            if (source.StartsWith("BOLD", StringComparison.OrdinalIgnoreCase))
            {
                return PrinterFont.BOLD;
            }

            if (source.StartsWith("WITH_FONT", StringComparison.OrdinalIgnoreCase))
            {
                // The number comes from the part after the first '|'. "WITH_FONT|3" gives
                // SHTRIH_3, and a number outside 1 to 7 gives NORMAL. Text with no '|' throws
                // IndexOutOfRangeException at the [1] index.
                var fontIndex = (byte)source.Split('|')[1].ParseInt();
                switch (fontIndex)
                {
                    case 1:
                        return PrinterFont.SHTRIH_1;
                    case 2:
                        return PrinterFont.SHTRIH_2;
                    case 3:
                        return PrinterFont.SHTRIH_3;
                    case 4:
                        return PrinterFont.SHTRIH_4;
                    case 5:
                        return PrinterFont.SHTRIH_5;
                    case 6:
                        return PrinterFont.SHTRIH_6;
                    case 7:
                        return PrinterFont.SHTRIH_7;
                    default:
                        return PrinterFont.NORMAL;
                }
            }
            // Any other text falls back to NORMAL rather than failing.
            return PrinterFont.NORMAL;
        }
    }
}
