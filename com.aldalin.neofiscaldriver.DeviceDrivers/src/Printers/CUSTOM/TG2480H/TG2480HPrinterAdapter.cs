/*
 * Maps the generic printer adapter interface onto TG2480HPrinterDriver commands. The constructor
 * sends a fixed setup sequence (character set, code page, print modes, font, CPI, margin, width,
 * spacing, justification). It repeats that sequence whenever the protocol raises Reconnected.
 * Status properties come from a full real-time status read through a DataCache; a failed read
 * yields null, which IsOnline reports as offline. Text is printed by setting character size,
 * buffering and line-feeding. Graphics are cut into 24-dot bands and sent as bit images. lineInfo,
 * chosen from the font and CPI flags, is shared by setup, font metrics and graphics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.Protocol.Base;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses;
using System.Drawing;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H {
  public class TG2480HPrinterAdapter : IPrinterAdapter, IDisposable {
    private LineInfo lineInfo;
    private readonly byte printWidth;
    private readonly bool useFontA;
    private readonly bool useLessCpi;

    protected TG2480HPrinterDriver DeviceDriver { get; set; }
    protected DataCache<TG2480HFullStatus> CurrentPrinterFullStatusCache { get; set; }
    /// <summary>
    /// Each access goes through the cache's Value; the derived status properties below all read it
    /// this way, each on its own.
    /// </summary>
    protected TG2480HFullStatus CurrentPrinterFullStatus { get { return CurrentPrinterFullStatusCache.Value; } }
    protected TG2480HPaperStatus CurrentPaperStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.PaperStatus : null; } }
    protected TG2480HUserStatus CurrentUserStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.UserStatus : null; } }
    protected TG2480HRecoverableErrorStatus CurrentRecoverableErrorStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.RecoverableErrorStatus : null; } }
    protected TG2480HUnrecoverableErrorStatus CurrentUnrecoverableErrorStatus { get { return CurrentPrinterFullStatus != null ? CurrentPrinterFullStatus.UnrecoverableErrorStatus : null; } }

    /// <summary>
    /// Ready only when there is no error condition and the user status does not report spooling.
    /// </summary>
    public bool IsReady { get { return !ErrorCondition && !IsPrinting; } }
    /// <summary>
    /// True when the status is null (offline), the cover is open, or there is a cutter error, paper
    /// jam, paper out or unrecoverable error. For example, a failed status read gives null, which
    /// makes this true and IsReady false.
    /// </summary>
    public bool ErrorCondition { get { return !(IsOnline && PaperFixated && !KnifeError && !Jammed && !PaperOut) || UnrecoverableError; } }
    public bool IsPrinting { get { return CurrentUserStatus != null && CurrentUserStatus.Spooling; } }
    public bool IsOnline { get { return CurrentPrinterFullStatus != null; } }
    public bool PaperFixated { get { return !CoverOpen; } }
    public bool KnifeError { get { return CurrentUnrecoverableErrorStatus != null && CurrentUnrecoverableErrorStatus.CutterError; } }
    public bool Jammed { get { return CurrentRecoverableErrorStatus != null && CurrentRecoverableErrorStatus.PaperJam; } }
    public bool PaperOut { get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperNotPresent; } }
    public bool UnrecoverableError { get { return CurrentUnrecoverableErrorStatus != null && (CurrentUnrecoverableErrorStatus.CutterError || CurrentUnrecoverableErrorStatus.RamError); } }
    public bool CoverOpen { get { return CurrentUserStatus != null && CurrentUserStatus.ConverOpened; } }
    /// <summary>
    /// Always false; this adapter reports no cash drawer state.
    /// </summary>
    public bool CashDrawerOpen { get { return false; } }
    public bool PaperNearEnd { get { return CurrentPaperStatus != null && CurrentPaperStatus.PaperNearEnd; } }

    public TG2480HPrinterAdapter(BaseProtocolImplementation protocolImplementation, byte printWidth, bool useFontA, bool useLessCpi) {
      this.printWidth = printWidth;
      this.useFontA = useFontA;
      this.useLessCpi = useLessCpi;
      // The driver must exist before InitializeInternal, which also sets lineInfo;
      // ReadFontSettings, GetGraphicLineWidth and PrintGraphic rely on lineInfo.
      DeviceDriver = new TG2480HPrinterDriver(protocolImplementation);
      InitializeInternal();
      // The handler runs inside the protocol's Reconnect. If its setup commands fail there,
      // ReconnectOnError's nested-failure path throws to the caller.
      protocolImplementation.Reconnected += (sender, args) => InitializeInternal();
      CurrentPrinterFullStatusCache = new DataCache<TG2480HFullStatus>(300, InitializePrinterFullStatusCache);
    }

    protected void InitializeInternal() {
      DeviceDriver.InitializePrinter();
      DeviceDriver.SetHorizontalAndVerticalMotionUnits(0, 0);
      DeviceDriver.SetRightSideCharacterSpacing(0);
      DeviceDriver.SetNotchDistance(0);
      DeviceDriver.SetMinimumTicketLength(87);
      DeviceDriver.SelectInternationalCharacterSet(TG2480HInternationalCharacterSet.USA);
      DeviceDriver.SelectCharacterCodeTable(TG2480HCodePage.Cyrillic);
      DeviceDriver.SelectPrintMode90DegreeTurned(false);
      DeviceDriver.SelectUpsideDownCharacterPrinting(false);
      DeviceDriver.SelectWhiteBlackReversePrintingMode(false);
      DeviceDriver.SelectPrintModes(useFontA ? TG2480HPrintMode.CharacterFontASelected : TG2480HPrintMode.CharacterFontBSelected);
      DeviceDriver.SelectCpiMode(useLessCpi ? TG2480HCharactersPerInch.Less : TG2480HCharactersPerInch.More);

      // Nominal character cells in dots: font A with less CPI is 18x24, font A with more CPI is
      // 14x24, font B with less CPI is 14x24, and font B with more CPI is 10x24.
      if (useFontA) {
        lineInfo = useLessCpi ? new LineInfo(printWidth, 18, 24) : new LineInfo(printWidth, 14, 24);
      } else {
        lineInfo = useLessCpi ? new LineInfo(printWidth, 14, 24) : new LineInfo(printWidth, 10, 24);
      }
      // Applies the lineInfo values to the printer: margin 0, width printWidth*8 dots, spacing 64
      // and flush-left justification.
      DeviceDriver.SetLeftMargin(lineInfo.LeftMargin);
      DeviceDriver.SetPrintingAreaWidth(lineInfo.PrintableAreaWidth);
      DeviceDriver.SetLineSpacing(lineInfo.LineSpacing);
      DeviceDriver.SelectJustification(lineInfo.Justification);
    }

    /// <summary>
    /// Every exception is logged and turned into null, so status properties read as offline instead
    /// of throwing.
    /// </summary>
    protected TG2480HFullStatus InitializePrinterFullStatusCache() {
      try {
        return DeviceDriver.TransmitRealTimeFullStatus();
      } catch (Exception exception) {
        Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
        Log.Error(exception);
        return null;
      }
    }

    /// <summary>
    /// Width is the printable area in dots, not characters. The cell size is doubled in both
    /// directions for TOTAL/SHTRIH_2 and only in width for BOLD/SHTRIH_4. For example, font A with
    /// less CPI gives 18x24 normally, 36x48 for TOTAL and 36x24 for BOLD. Unlisted fonts get the
    /// nominal size.
    /// </summary>
    public IFontSettings ReadFontSettings(PrinterFont font) {
      var width = lineInfo.PrintableAreaWidth;

      var nominalWidth = (byte)lineInfo.Size.Width;
      var nominalHeight = (byte)lineInfo.Size.Height;

      var doubleWidth = (byte)(nominalWidth * 2);
      var doubleHeight = (byte)(nominalHeight * 2);

      switch (font) {
        case PrinterFont.NORMAL:
        case PrinterFont.SHTRIH_1:
          return new FontSettings(width, nominalWidth, nominalHeight);
        case PrinterFont.TOTAL:
        case PrinterFont.SHTRIH_2:
          return new FontSettings(width, doubleWidth, doubleHeight);
        case PrinterFont.BOLD:
        case PrinterFont.SHTRIH_4:
          return new FontSettings(width, doubleWidth, nominalHeight);
        default:
          return new FontSettings(width, nominalWidth, nominalHeight);
      }
    }

    /// <summary>
    /// Uses the same font groups as ReadFontSettings. Enlarged sizes are set back to X1/X1 after
    /// the line, so later output starts at normal size.
    /// </summary>
    public void PrintFontString(PrinterFont font, string text) {
      switch (font) {
        case PrinterFont.NORMAL:
        case PrinterFont.SHTRIH_1:
          DeviceDriver.SelectCharacterSize(TG2480HCharacterSize.X1, TG2480HCharacterSize.X1);
          DeviceDriver.Buffer(text);
          DeviceDriver.PrintAndLineFeed();
          break;
        case PrinterFont.TOTAL:
        case PrinterFont.SHTRIH_2:
          DeviceDriver.SelectCharacterSize(TG2480HCharacterSize.X2, TG2480HCharacterSize.X2);
          DeviceDriver.Buffer(text);
          DeviceDriver.PrintAndLineFeed();
          DeviceDriver.SelectCharacterSize(TG2480HCharacterSize.X1, TG2480HCharacterSize.X1);
          break;
        case PrinterFont.BOLD:
        case PrinterFont.SHTRIH_4:
          DeviceDriver.SelectCharacterSize(TG2480HCharacterSize.X2, TG2480HCharacterSize.X1);
          DeviceDriver.Buffer(text);
          DeviceDriver.PrintAndLineFeed();
          DeviceDriver.SelectCharacterSize(TG2480HCharacterSize.X1, TG2480HCharacterSize.X1);
          break;
        default:
          DeviceDriver.SelectCharacterSize(TG2480HCharacterSize.X1, TG2480HCharacterSize.X1);
          DeviceDriver.Buffer(text);
          DeviceDriver.PrintAndLineFeed();
          break;
      }
    }

    public void FeedNPrintLines(byte linesCount) {
      DeviceDriver.PrintAndFeedPaperNRows(linesCount);
    }

    /// <summary>
    /// The requested count is doubled and sent in steps of at most 255. For example, 200 becomes
    /// 400, which is sent as 255 and then 145. Because the loop is do-while, 0 still sends one feed
    /// of 0.
    /// </summary>
    public void FeedNDotRows(byte rowsCount) {
      var totalRows = rowsCount * 2;
      do {
        var chunk = (byte)Math.Min(totalRows, byte.MaxValue);
        DeviceDriver.PrintAndFeedPaper(chunk);
        totalRows -= chunk;
      } while (totalRows > 0);
    }

    /// <summary>
    /// Full and partial cut both issue TotalCut; any other mode throws NotSupportedException.
    /// PerformSafeKnifeCut behaves the same way.
    /// </summary>
    public virtual void PerformKnifeCut(PrinterCutMode cutMode) {
      switch (cutMode) {
        case PrinterCutMode.FullCut:
        case PrinterCutMode.PartialCut:
          DeviceDriver.TotalCut();
          break;
        default:
          throw new NotSupportedException();
      }
    }

    public virtual void PerformSafeKnifeCut(PrinterCutMode cutMode) {
      switch (cutMode) {
        case PrinterCutMode.FullCut:
        case PrinterCutMode.PartialCut:
          DeviceDriver.TotalCut();
          break;
        default:
          throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Line width in bytes, one byte per 8 dots, minus one. For example, an 80 mm width gives 640
    /// dots, then 80 bytes, then 79.
    /// </summary>
    public virtual int GetGraphicLineWidth() {
      return (lineInfo.PrintableAreaWidth / 8) - 1;
    }

    public virtual void PrintGraphic(IGraphic graphic) {
      // Each normalized row is a byte array in which every byte holds 8 horizontal pixels. The
      // width is the widest row times 8. An empty result makes Max throw.
      var normalizedGraphic = graphic.Normalize(GetGraphicLineWidth());
      var bitmapLines = normalizedGraphic.ToArray();
      var bitmapWidth = bitmapLines.Max(x => x.Length) * 8;
      var bitmapHeight = bitmapLines.Length;

      DeviceDriver.SelectJustification(TG2480HJustification.Centered);

      var graphicRowSpacing = 3; //расстояние между рядами растра
      var rowsPerBand = 8 * graphicRowSpacing; //количество точек в горизонтальной полосе
      // Number of 24-row bands, rounded up. For example, a height of 50 gives 3 bands: 24 rows, 24
      // rows, and 2 rows padded with 22 empty rows.
      var offsetPerBand = (bitmapHeight % rowsPerBand) == 0 ? //количество полос
              (bitmapHeight / rowsPerBand) :
              (bitmapHeight / rowsPerBand) + 1;
      var emptyBytes = new bool[bitmapWidth];

      for (var bandIndex = 0; bandIndex < offsetPerBand; bandIndex++) {
        // The whole bitmap is converted to pixels again for each band, and then this band's rows
        // are taken from it.
        var pixels = FetchBitmapPixels(bitmapLines, bitmapWidth, bitmapHeight)
            .Skip(bandIndex * rowsPerBand) // пропускаем начало для образования полоски
            .Take(rowsPerBand) // занимает всего полоску
            .ToList();

        var emptyRows = rowsPerBand - pixels.Count;
        for (var i = 0; i < emptyRows; i++) {
          pixels.Add(emptyBytes); // если пиксели закончились - заполним пустыми линиями
        }

        // Splits the 24 rows of the band into three groups of 8 consecutive rows, grouped by
        // index/8.
        var bitchunks = pixels.Select((bits, index) => new { bits, index }) // группируем
            .GroupBy(group => group.index / 8, group => group.bits) // по 8 линий
            .ToList();

        var rowBytes = new List<byte>(bitmapWidth * graphicRowSpacing);

        // For each column, one byte is emitted per 8-row group, top group first, with the group's
        // first row in bit 7. This gives 3 bytes per column and bitmapWidth*3 bytes in total for
        // the 24-dot image.
        for (var i = 0; i < bitmapWidth; i++) {
          foreach (var group in bitchunks) {
            var bitIndex = 0;
            var b = (byte)0;
            foreach (var line in group) {
              if (i >= line.Length) continue;
              if (line[i]) b |= (byte)(1 << (7 - bitIndex));
              bitIndex++;
            }
            rowBytes.Add(b);
          }
        }

        DeviceDriver.SetLineSpacing(0);
        DeviceDriver.SelectBitImageMode(TG2480HBitImageMode.DoubleDensity24Dot, rowBytes.ToArray());
        DeviceDriver.PrintAndLineFeed();
      }
      DeviceDriver.SetLineSpacing(lineInfo.LineSpacing);
      DeviceDriver.SelectJustification(TG2480HJustification.FlushLeft);
    }

    public Compabilities GetCompabilities() {
      return new Compabilities();
    }

    /// <summary>
    /// BitArray yields a byte's least significant bit first, so bit 0 of source byte k becomes
    /// pixel k*8. Rows narrower than bitmapWidth are padded with false on the right.
    /// </summary>
    private static bool[][] FetchBitmapPixels(byte[][] sourceData, int bitmapWidth, int bitmapHeight) {
      var pixels = new bool[bitmapHeight][];
      for (var i = 0; i < bitmapHeight; i++) {
        var sourceLine = sourceData[i];
        var line = new bool[bitmapWidth];
        for (var k = 0; k < sourceLine.Length; k++) {
          new BitArray(new[] { sourceLine[k] }).CopyTo(line, k * 8);
        }
        pixels[i] = line;
      }
      return pixels;
    }

    #region Implementation of IDisposable

    /// <summary>
    /// DeviceDriver is set to null, so a second Dispose does nothing.
    /// </summary>
    public void Dispose() {
      if (DeviceDriver != null) {
        DeviceDriver.Dispose();
        DeviceDriver = null;
      }
    }

    #endregion

    /// <summary>
    /// Holds the layout applied at setup. PrintableAreaWidth is 8 dots per mm times the print width
    /// in mm, stored as UInt16. Size is the nominal character cell used for font metrics.
    /// </summary>
    private class LineInfo {
      public const byte DOTS_PER_MM = 8;
      public byte LeftMargin { get; private set; }
      public byte LineSpacing { get; private set; }
      public TG2480HJustification Justification { get; private set; }
      public UInt16 PrintableAreaWidth { get; private set; }
      public Size Size { get; private set; }
      public LineInfo(UInt16 printWidthMm, UInt16 width, UInt16 height) {
        LeftMargin = 0;
        LineSpacing = 64; // свое расстояние между строчками
        Justification = TG2480HJustification.FlushLeft; //можно было бы выравнивать по центру , но тогда надо знать ширину печатаемой строки
        PrintableAreaWidth = (UInt16)(DOTS_PER_MM * printWidthMm);
        Size = new Size(width, height);
      }
    }
  }
}
