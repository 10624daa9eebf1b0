/*
 * Drives the ticket printer by turning each method call into an escape-sequence byte array and
 * handing it to the protocol object given at construction. Most methods only send. The status
 * queries and TicketLengthReading send a request, read a fixed number of reply bytes, and hand
 * them to the Statuses decoders or combine them. Text goes through the Buffer overloads, which by
 * default encode with the encoding picked by the last SelectCharacterCodeTable call, so the
 * printer's table and the local encoding move together. The driver owns the protocol object and
 * disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.Protocol;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.Protocol.Base;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H
{
    public class TG2480HPrinterDriver : ASCII, IDisposable
    {
        /// <summary>
        /// Every command goes through this object. After Dispose it is null, so any later command
        /// throws NullReferenceException.
        /// </summary>
        protected BaseProtocolImplementation ProtocolImplementation { get; private set; }
        /// <summary>
        /// Read by Buffer(string). Only SelectCharacterCodeTable assigns it, and the constructor
        /// calls that method, so it holds the encoding of the table last selected.
        /// </summary>
        protected Encoding DefaultEncoding { get; private set; }

        /// <summary>
        /// Sends the USA table selection at once, which also sets DefaultEncoding to code page 437.
        /// The protocol object must therefore be able to send during construction.
        /// </summary>
        public TG2480HPrinterDriver(BaseProtocolImplementation protocolImplementation)
        {
            ProtocolImplementation = protocolImplementation;

            SelectCharacterCodeTable(TG2480HCodePage.USA);
        }

        #region Printer control commands

        public void SetRightSideCharacterSpacing(byte n)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 32, n });
        }

        public void SelectPrintModes(TG2480HPrintMode n)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 33, (byte)n });
        }

        public void TurnUnderlineModeOnOff(TG2480HUnderlineMode n)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 45, (byte)n});
        }

		/// <summary>
		/// Like SelectPrintMode90DegreeTurned, this sends the ASCII digits '1' (49) or '0' (48),
		/// whereas the emphasized and double-strike commands send the bytes 1 and 0.
		/// </summary>
		public void SetResetItalicMode(bool select) {
			ProtocolImplementation.SendData(new byte[] { 27, 52, (byte)(select ? 49 : 48) });
		}
        public void SelectEmphasizedMode(bool select)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 69, (byte)(select ? 1 : 0) });
        }

        public void SelectDoubleStrikeMode(bool select)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 71, (byte)(select ? 1 : 0) });
        }

        public void SelectInternationalCharacterSet(TG2480HInternationalCharacterSet characterSet)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 82, (byte)characterSet });
        }

        public void SelectPrintMode90DegreeTurned(bool select)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 86, (byte)(select ? 49 : 48) });
        }

        /// <summary>
        /// The encoding is looked up first, so an unlisted value throws before any byte is sent.
        /// DefaultEncoding is already switched when SendData runs, so if sending throws, the local
        /// encoding and the printer's table differ.
        /// </summary>
        public void SelectCharacterCodeTable(TG2480HCodePage codePage)
        {
            DefaultEncoding = codePage.GetEncoding();

            ProtocolImplementation.SendData(new byte[] { 27, 116, (byte)codePage });
        }

        public void SelectUpsideDownCharacterPrinting(bool select)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 123, (byte)(select ? 1 : 0) });
        }

        public void SelectCpiMode(TG2480HCharactersPerInch charactersPerInch)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 193, (byte)charactersPerInch });
        }

        /// <summary>
        /// Width goes to the high nibble and height to the low nibble. For example, width x3 (2)
        /// and height x2 (1) give 2 * 16 + 1 = 33.
        /// </summary>
        public void SelectCharacterSize(TG2480HCharacterSize width, TG2480HCharacterSize height)
        {
            ProtocolImplementation.SendData(new byte[] { 29, 33, (byte)((byte)height + (byte)width * 16) });
        }

        public void SelectWhiteBlackReversePrintingMode(bool select)
        {
            ProtocolImplementation.SendData(new byte[] { 29, 66, (byte)(select ? 1 : 0) });
        }

        public void Select_1_8_InchLineSpacing()
        {
            ProtocolImplementation.SendData(new byte[] { 27, 48 });
        }

        public void Select_1_6_InchLineSpacing()
        {
            ProtocolImplementation.SendData(new byte[] { 27, 50 });
        }

        public void SetLineSpacing(byte n)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 51, n });
        }

        public void PrintAndLineFeed()
        {
            ProtocolImplementation.SendData(new byte[] { 10 });
        }

        public void PrintAndCarriageReturn()
        {
            ProtocolImplementation.SendData(new byte[] { 13 });
        }

        public void PrintAndFeedPaper(byte n)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 74, n });
        }

        public void PrintAndFeedPaperNRows(byte n)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 100, n });
        }

        public void SetPrintingDensity(TG2480HPrintingDensity printingDensity)
        {
            ProtocolImplementation.SendData(new byte[] { 29, 124, (byte)printingDensity });
        }

        #endregion

        #region Buffer printing commands

        public void Buffer(string source)
        {
            Buffer(DefaultEncoding, source);
        }

        /// <summary>
        /// Encodes with this table's encoding but sends no table selection, so the printer keeps
        /// whatever table is active and DefaultEncoding stays unchanged.
        /// </summary>
        public void Buffer(TG2480HCodePage codePage, string source)
        {
            Buffer(codePage.GetEncodingCodePage(), source);
        }

        /// <summary>
        /// Any .NET code page number is accepted here. A number that Encoding.GetEncoding does not
        /// know throws before anything is sent.
        /// </summary>
        public void Buffer(int codePage, string source)
        {
            Buffer(Encoding.GetEncoding(codePage), source);
        }

        /// <summary>
        /// All overloads end here. The encoded bytes are sent as they are, with no terminator
        /// appended.
        /// </summary>
        protected void Buffer(Encoding encoding, string source)
        {
            ProtocolImplementation.SendData(source.GetBytes(encoding));
        }

        #endregion

        #region Status commands

        /// <summary>
        /// Sends DLE EOT 0x14 and reads six reply bytes. TG2480HFullStatus decodes bytes 2 to 5.
        /// </summary>
        public TG2480HFullStatus TransmitRealTimeFullStatus()
        {
            ProtocolImplementation.SendData(new byte[] { 0x10, 0x04, 0x14 });

            byte[] fullStatus = ProtocolImplementation.ReadData(6);

            return new TG2480HFullStatus(fullStatus);
        }

        public TG2480HStatus TransmitPaperSensorStatus()
        {
            ProtocolImplementation.SendData(new byte[] { 0x1b, 0x76 });

            // Single throws InvalidOperationException unless ReadData returns exactly one byte.
            // TransmitStatus relies on the same rule.
            byte status = ProtocolImplementation.ReadData(1).Single();

            return new TG2480HStatus(status);
        }

        public TG2480HStatus TransmitStatus()
        {
            ProtocolImplementation.SendData(new byte[] { 0x1d, 0x72, 0x01 });

            byte status = ProtocolImplementation.ReadData(1).Single();

            return new TG2480HStatus(status);
        }

        #endregion

        #region Bit image commands

        /// <summary>
        /// n is the number of columns, found by dividing the data length by the bytes per column.
        /// The count is sent low byte first. For example, 24-dot mode with 900 bytes gives n = 300,
        /// so nL = 0x2C and nH = 0x01.
        /// </summary>
        public void SelectBitImageMode(TG2480HBitImageMode imageMode, params byte[] graphicData)
        {
            byte bytesPerOnePoints;

            switch (imageMode)
            {
                case TG2480HBitImageMode.EightDotSingleDensity:
                case TG2480HBitImageMode.EightDotDoubleDensity:
                    bytesPerOnePoints = 1;
                    break;

                case TG2480HBitImageMode.TwentyFourDotSingleDensity:
                case TG2480HBitImageMode.TwentyFourDotDoubleDensity:
                    bytesPerOnePoints = 3;
                    break;

                default:
                    // A byte cast to the enum that is not one of the four modes throws before
                    // anything is sent.
                    throw new NotSupportedException();
            }

            int n = graphicData.Length / bytesPerOnePoints;

            byte m = (byte)imageMode;
            byte nL = (byte)(n & 0x00ff);
            byte nH = (byte)((n & 0xff00) >> 8);

            ProtocolImplementation.SendData((new byte[] { 27, 42, m, nL, nH }.Concat(graphicData)).ToArray());
        }

        #endregion

        #region Horizontal commands

        public void HorizontalTab()
        {
            ProtocolImplementation.SendData(new byte[] { 9 });
        }

        /// <summary>
        /// The position is sent low byte first, so 300 becomes 0x2C followed by 0x01.
        /// SetRelativePrintPosition, SetAbsoluteVerticalPrintPositionInPageMode, SetLeftMargin and
        /// SetPrintingAreaWidth use the same order.
        /// </summary>
        public void SetAbsolutePrintPosition(ushort n)
        {
            byte nL = (byte)(n & 0x00ff);
            byte nH = (byte)(n >> 8);

            ProtocolImplementation.SendData(new byte[] { 27, 36, nL, nH });
        }

        /// <summary>
        /// Accepts at most 32 tab stops and closes the list with a 0 byte. A call with no arguments
        /// sends only 27, 68, 0.
        /// </summary>
        public void SetHorizontalTabPosition(params byte[] nk)
        {
            if (nk.Length > 32) throw new ArgumentOutOfRangeException();

            List<byte> bytes = new List<byte>();

            bytes.Add(27); bytes.Add(68);

            bytes.AddRange(nk);

            bytes.Add(0);

            ProtocolImplementation.SendData(bytes.ToArray());
        }

        public void SetRelativePrintPosition(ushort n)
        {
            byte nL = (byte)(n & 0x00ff);
            byte nH = (byte)(n >> 8);

            ProtocolImplementation.SendData(new byte[] { 27, 92, nL, nH });
        }

        public void SelectJustification(TG2480HJustification justification)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 97, (byte)justification });
        }

        public void SetAbsoluteVerticalPrintPositionInPageMode(ushort n)
        {
            byte nL = (byte)(n & 0x00ff);
            byte nH = (byte)(n >> 8);

            ProtocolImplementation.SendData(new byte[] { 29, 36, nL, nH });
        }

        public void SetLeftMargin(ushort n)
        {
            byte nL = (byte)(n & 0x00ff);
            byte nH = (byte)(n >> 8);

            ProtocolImplementation.SendData(new byte[] { 29, 76, nL, nH });
        }

        public void SetPrintingAreaWidth(ushort n)
        {
            byte nL = (byte)(n & 0x00ff);
            byte nH = (byte)(n >> 8);

            ProtocolImplementation.SendData(new byte[] { 29, 87, nL, nH });
        }

        #endregion

        #region Cut/Presenter commands

        public void TotalCut()
        {
            ProtocolImplementation.SendData(new byte[] { 27, 105 });
        }

        public void EjectorManagemen(bool presentPrintedTicket, byte ejectTimeout)
        {
            // The flag becomes 1 or 0, and the timeout byte is passed through unchanged.
            ProtocolImplementation.SendData(new byte[] { 28, 80, (byte)(presentPrintedTicket ? 1 : 0), ejectTimeout });
        }

        #endregion

        #region Others commands

        public void InitializePrinter()
        {
            ProtocolImplementation.SendData(new byte[] { 27, 64 });
        }

        public void PowerOnOffLedBar(TG2480HLedBar ledBar)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 75, (byte)ledBar });
        }

        public void EnableDisableFrontPanelKeys(bool select)
        {
            ProtocolImplementation.SendData(new byte[] { 27, 99, (byte)(select ? 1 : 0) });
        }

	    public void SelectSpeedQualityMode(bool highSpeed = false) {

		    ProtocolImplementation.SendData(new byte[] { 27, 120, (byte)(highSpeed ? 1 : 0) });
	    }

        public int TicketLengthReading()
        {
            // The reply is two bytes read after the request.
            ProtocolImplementation.SendData(new byte[] { 28,176 });

            byte[] data = ProtocolImplementation.ReadData(2);

            // The two bytes combine as data[0] * 10 + data[1], so 3 and 7 give 37. If the returned
            // array is shorter than two bytes, indexing throws IndexOutOfRangeException.
            return data[0]*10 + data[1];
        }

        public void TotalCutAndAutomaticPaperMovingBack(int dummy)
        {
            // Sends the same fixed seven-byte sequence on every call, and no value comes from the
            // caller.
            ProtocolImplementation.SendData(new byte[] { 28,192,170,15,238,11,4 });
        }

        public void SetHorizontalAndVerticalMotionUnits(byte x, byte y)
        {
            ProtocolImplementation.SendData(new byte[] {29, 80, x, y});
        }

        public void PrintLogo(byte m, TG2480HLogoPrintMode n)
        {
            ProtocolImplementation.SendData(new byte[] { 29, 112, m, (byte)n });
        }

        /// <summary>
        /// Unlike the position commands, this method and SetNotchDistance send the high byte first,
        /// so 300 goes out as 0x01 followed by 0x2C.
        /// </summary>
        public void SetMinimumTicketLength(ushort n)
        {
            byte nL = (byte)(n & 0x00ff);
            byte nH = (byte)(n >> 8);

            ProtocolImplementation.SendData(new byte[] { 29, 232, nH, nL });
        }

        public void SetNotchDistance(ushort n)
        {
            byte nL = (byte)(n & 0x00ff);
            byte nH = (byte)(n >> 8);

            ProtocolImplementation.SendData(new byte[] { 29, 231, nH, nL });
        }

        public void AlignTicket()
        {
            ProtocolImplementation.SendData(new byte[] { 29, 246 });
        }

        public void AlignAtCut()
        {
            ProtocolImplementation.SendData(new byte[] { 29, 248 });
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disposes the protocol object and clears it, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (ProtocolImplementation != null)
            {
                ProtocolImplementation.Dispose();
                ProtocolImplementation = null;
            }
        }

        #endregion
    }
}
