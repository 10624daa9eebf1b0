using System;
using System.Collections;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II.Responses.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;
using System.Threading;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II
{
    public class CitizenCTS310IIDeviceDriver : ASCII
    {
        protected CitizenCTS310IIProtocolImplementation ProtocolImplementation { get; set; }
        protected Encoding DefaultEncoding { get; set; }

        public CitizenCTS310IIDeviceDriver(CitizenCTS310IIProtocolImplementation protocolImplementation)
        {
            ProtocolImplementation = protocolImplementation;
            DefaultEncoding = Encoding.GetEncoding(866);
        }

        public void PrintAndLineFeed()
        {
            Thread.Sleep(20);
            ProtocolImplementation.SendCommand((byte)'\n');
        }

        public void PrintAndFeedNDotRows(byte n)
        {
            ProtocolImplementation.SendCommand(
                27,
                (byte)'J',
                n
            );
        }

        public void PrintAndFeedNLines(byte n)
        {
            ProtocolImplementation.SendCommand(
                27,
                (byte)'d',
                n
            );
        }

        public void SetCharacterRightSideSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(
                27,
                (byte)' ',
                n
            );
        }

        public void SelectPrintModes(
            CitizenCTS310IIFont characterFont = CitizenCTS310IIFont.A,
            bool emphasized = false,
            bool doubleHigh = false,
            bool doubleWide = false,
            bool underlined = false)
        {
            byte printMode = new BitArray(new[]
            {
                characterFont == CitizenCTS310IIFont.B,
                false,
                false,
                emphasized,
                doubleHigh,
                doubleWide,
                false,
                underlined
            }).ToByte();

            ProtocolImplementation.SendCommand(
                27,
                (byte)'!',
                printMode
            );
        }

        public void SelectCharacterFont(CitizenCTS310IIFont characterFont)
        {
            var font = (byte)characterFont;

            ProtocolImplementation.SendCommand(
                27,
                (byte)'M',
                font
            );
        }

        public void SelectCharacterCodeTable(CitizenCTS310IICharacterCodeTable characterCodeTable)
        {
            var codeTable = (byte)characterCodeTable;

            ProtocolImplementation.SendCommand(
                27,
                (byte)'t',
                codeTable
            );
        }

        public void SelectInternationalCharacterSet(CitizenCTS310IICharacterSet characterSet)
        {
            var charset = (byte)characterSet;

            ProtocolImplementation.SendCommand(
                27,
                (byte)'R',
                charset
            );
        }

        public void SelectJustification(CitizenCTS310IIJustification justification)
        {
            var just = (byte)justification;

            ProtocolImplementation.SendCommand(
                27,
                (byte)'a',
                just
            );
        }

        public void SetLeftMargin(ushort n)
        {
            var nL = (byte)(n % 256);
            var nH = (byte)(n / 256);

            ProtocolImplementation.SendCommand(
                29,
                (byte)'L',
                nL,
                nH
            );
        }

        public void SetPrintingAreaWidth(ushort n)
        {
            var nL = (byte)(n % 256);
            var nH = (byte)(n / 256);

            ProtocolImplementation.SendCommand(
                29,
                (byte)'W',
                nL,
                nH
            );
        }

        public void SetLineSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(
                27,
                (byte)'3',
                n
            );
        }

        public void PrintRasterBitImage(
            CitizenCTS310IIRasterBitImageMode imageMode,
            int width,
            int height,
            params byte[] graphicData)
        {
            var m = (byte)imageMode;
            var xL = (byte)(width % 256);
            var xH = (byte)(width / 256);
            var yL = (byte)(height % 256);
            var yH = (byte)(height / 256);

            ProtocolImplementation.SendCommand(
                new byte[]
                {
                    29,
                    (byte)'v',
                    (byte)'0',
                    m,
                    xL,
                    xH,
                    yL,
                    yH
                }.Concat(graphicData).ToArray()
            );
        }

        public CitizenCTS310IIRealTimeFullStatus RealTimeFullStatusTransmission()
        {
            var printerStatus = RealTimePrinterStatusTransmission();
            if (printerStatus == null)
            {
                throw new CitizenCTS310IIDriverException("Нет связи с устройством");
            }

            var offlineStatus = RealTimeOfflineStatusTransmission();
            if (offlineStatus == null)
            {
                throw new CitizenCTS310IIDriverException("Нет связи с устройством");
            }

            var errorStatus = RealTimeErrorStatusTransmission();
            if (errorStatus == null)
            {
                throw new CitizenCTS310IIDriverException("Нет связи с устройством");
            }

            var paperStatus = RealTimePaperStatusTransmission();
            if (paperStatus == null)
            {
                throw new CitizenCTS310IIDriverException("Нет связи с устройством");
            }

            return new CitizenCTS310IIRealTimeFullStatus(
                printerStatus,
                offlineStatus,
                errorStatus,
                paperStatus
            );
        }

        // Printer Status Bit Mask
        // Bit 	Off/On 	Hex Value  Decimal Value  Status
        // 0    Off     0x00       0              0        Fixed to Off
        // 1    On      0x02       2              2        Fixed to On
        // 2    On/Off  0x04       4              4        Drawer kick-off connector pin 3 (recognized driver’s on/off signal) : Off
        //                                                  Drawer kick-off connector pin 5 (recognized driver’s on/off signal) : On
        // 3 	Off 	0x08       8              8        Printer (online/offline) : Online
        // 4    On      0x10       16             16       Fixed to On
        // 5    On/Off  0x20       32             32       Offline response (BUSY condition) : On
        //                                                  Waiting for online recovery    : Off
        // 6    On/Off  0x40       64             64       Also pushing FEED switch : Off
        // 7    Off     0x80       128            128      Fixed to Off
        public CitizenCTS310IIRealTimePrinterStatus RealTimePrinterStatusTransmission()
        {
            const int n = 1;

            var status = ProtocolImplementation.ExecuteCommand(
                16,
                (byte)'\x04',
                (byte)n
            );

            if (status == null)
            {
                return null;
            }
            
            AssertBitMask(
                status,
                false,
                true,
                null,
                null,
                true,
                null,
                null,
                false
            );

            return new CitizenCTS310IIRealTimePrinterStatus()
            {
                DrawerSignalHigh = status[2],
                OnlineStatus = !status[3],
                WaitingOnlineRecovery = status[5],
                FeedSwitchPressed = status[6]
            };
        }
    
        // Offline Status Bit Mask
        // Bit 	Off/On 	Hex Value 	Decimal Value 	Status
        // 0 	Off 	0x00 	    0 	            Fixed to Off
        // 1 	On 	    0x02 	    2 	            Fixed to On
        // 2 	On/Off 	0x04 	    4 	            Cover : Open
        //                                         	Cover : Close
        // 3 	On/Off 	0x08 	    8 	            Also pushing FEED switch : On
        //                                          Also pushing FEED switch : Off
        // 4 	On 	    0x10 	    16 	            Fixed to On
        // 5 	On/Off 	0x20 	    32 	            Printing stopped by pulling out paper
        //                                          Operating normally with paper
        // 6 	On/Off 	0x40 	    64 	            There was a printer error
        //                                          There is no memory of the printer errors
        // 7 	Off 	0x80 	    128 	        Fixed to Off
        public CitizenCTS310IIRealTimeOfflineStatus RealTimeOfflineStatusTransmission()
        {
            const int n = 2;

            var status = ProtocolImplementation.ExecuteCommand(
                16,
                (byte)'\x04',
                (byte)n
            );

            if (status == null)
            {
                return null;
            }
            
            AssertBitMask(
                status,
                false,
                true,
                null,
                null,
                true,
                null,
                null,
                false
            );

            return new CitizenCTS310IIRealTimeOfflineStatus()
            {
                CoverOpen = status[2],
                FeedSwitchPressed = status[3],
                PrintingStoppedOfPaperOut = status[5],
                ErrorOccured = status[6]
            };
        }
    
        // Error Status Bit Mask
        // Bit 	Off/On 	Hex Value 	Decimal Value 	Status
        // 0 	Off 	0x00 	    0 	            Fixed to Off
        // 1 	On 	    0x02 	    2 	            Fixed to On
        // 2 	On/Off 	0x04 	    4 	            Mechanism error : Error occurred
        //                                         Mechanism normal : Not available
        // 3 	On/Off 	0x08 	    8 	            Auto-cutter error : Error occurred
        //                                         Auto-cutter normal : Not available
        // 4 	On 	    0x10 	    16 	            Fixed to On
        // 5 	On/Off 	0x20 	    32 	            Unrecoverable error : Error occurred
        //                                         Not available : No error
        // 6 	On/Off 	0x40 	    64 	            Autorecoverable error : Error occurred
        //                                         Autorecoverable error : No error
        // 7 	Off 	0x80 	    128 	        Fixed to Off
        public CitizenCTS310IIRealTimeErrorStatus RealTimeErrorStatusTransmission()
        {
            const int n = 3;

            var status = ProtocolImplementation.ExecuteCommand(
                16,
                (byte)'\x04',
                (byte)n
            );

            if (status == null)
            {
                return null;
            }

            AssertBitMask(
                status,
                false,
                true,
                null,
                null,
                true,
                null,
                null,
                false
            );

            return new CitizenCTS310IIRealTimeErrorStatus()
            {
                MechanismErrorOccurred = status[2],
                AutoCutterErrorOccurred = status[3],
                UnrecoverableErrorOccurred = status[5],
                AutoRecoverableErrorOccurred = status[6]
            };
        }
    
        // Roll Paper Sensor Status Bit Mask
        // Bit 	Off/On 	Hex Value 	Decimal Value 	Status
        // 0 	Off 	0x00 	    0 	            Fixed to Off
        // 1 	On 	    0x02 	    2 	            Fixed to On
        // 2  	Off 	0x04 	    4 	            Fixed to Off
        // 3 	Off 	0x08 	    8 	            Fixed to Off
        // 4 	On 	    0x10 	    16 	            Fixed to On
        // 5 	On/Off 	0x20 	    32 	            Paper sensor stop detection
        //                                         Paper sensor normal detection
        // 6 	On/Off 	0x40 	    64 	            Paper sensor stop detection
        //                                         Paper sensor normal detection
        // 7 	Off 	0x80 	    128 	        Fixed to Off
        public CitizenCTS310IIRealTimePaperStatus RealTimePaperStatusTransmission()
        {
            const int n = 4;

            var status = ProtocolImplementation.ExecuteCommand(
                16,
                (byte)'\x04',
                (byte)n
            );

            if (status == null)
            {
                return null;
            }

            AssertBitMask(
                status,
                false,
                true,
                false,
                false,
                true,
                null,
                null,
                false
            );

            return new CitizenCTS310IIRealTimePaperStatus()
            {
                PaperOut = status[5] || status[6]
            };
        }

        public void PerformFullKnifeCut()
        {
            ProtocolImplementation.SendCommand(
                27,
                (byte)'i'
            );
        }

        public void PerformPartialKnifeCut()
        {
            ProtocolImplementation.SendCommand(
                27,
                (byte)'m'
            );
        }

        public void SelectCutModeAndCutPaper(
            CitizenCTS310IICutMode cutMode,
            byte n = 0)
        {
            var b = (byte)cutMode;

            switch (cutMode)
            {
                case CitizenCTS310IICutMode.FullCut:
                case CitizenCTS310IICutMode.PartialCut:
                    ProtocolImplementation.SendCommand(
                        29,
                        (byte)'V',
                        b
                    );
                    break;

                case CitizenCTS310IICutMode.FeedAndFullCut:
                case CitizenCTS310IICutMode.FeedAndPartialCut:
                    ProtocolImplementation.SendCommand(
                        29,
                        (byte)'V',
                        b,
                        n
                     );
                    break;
            }
        }

        public void SetPrintingPositionForHRICharacters(
            CitizenCTS310IIBarcodeHRIPrintingPosition position = CitizenCTS310IIBarcodeHRIPrintingPosition.None)
        {
            var n = (byte)position;

            ProtocolImplementation.SendCommand(
                29,
                (byte)'H',
                n
            );
        }

        public void SelectFontForHRICharacters(
            CitizenCTS310IIFont font = CitizenCTS310IIFont.A)
        {
            var n = (byte)font;

            ProtocolImplementation.SendCommand(
                29,
                (byte)'f',
                n
            );
        }

        public void SetBarcodeWidth(
            CitizenCTS310IIBarcodeHorizontalSize size = CitizenCTS310IIBarcodeHorizontalSize.Size3)
        {
            var n = (byte)size;

            ProtocolImplementation.SendCommand(
                29,
                (byte)'w',
                n
            );
        }

        public void SetBarcodeHeight(byte value = 162)
        {
            var n = value;

            ProtocolImplementation.SendCommand(
                29,
                (byte)'h',
                n
            );
        }

        public void PrintBarcodeV1(String barcode, CitizenCTS310IIBarcodeV1Type type)
        {
            throw new NotSupportedException("Функционал не поддерживается CITIZEN CT-S310II");
        }

        public void PrintBarcodeV2(String barcode, CitizenCTS310IIBarcodeV2Type type)
        {
            var m = (byte)type;
            var n = (byte)barcode.Length;

            var command = new ByteArrayWriter(DefaultEncoding)
                .WriteByte(29)
                .WriteByte((byte)'k')
                .WriteByte(m)
                .WriteByte(n)
                .WriteText(barcode)
                .ToArray();

            ProtocolImplementation.SendCommand(command);
        }
        
        // Cancel of the Kanji Character Mode
        // FS .
        // [Name]          Cancel of the Kanji Character Mode
        // [Format]	       ASCII	FS .
        // 			          Decimal	28	46
        public void CancelKanjiCharacterMode()
        {
            ProtocolImplementation.SendCommand(
                28,
                (byte)'.'
            );
        }

        // [Name] 2D Code
        // [Format]
        //  1) ASCII	GS ( k pL pH cn fn n1 n2
        //     HEX	1D 28 6B pL pH cn fn n1 n2
        //	  Decimal	29 40 107 pL pH cn fn n1 n2
        // 
        // 2) ASCII	GS ( k pL pH cn fn n
        //     HEX 	1D 28 6B pL pH cn fn n
        //	   Decimal 	29 40 107 pL pH cn fn n	
        //                 
        //3) ASCII	GS ( k pL pH cn fn n
        //    HEX  1D 28 6B pL pH cn fn n
        //	  Decimal	29 40 107 pL pH cn fn n                
        public void PrintQRCode(
            CitizenCTS310IIQRCodeModel model = CitizenCTS310IIQRCodeModel.Model1,
            CitizenCTS310IIQRCodeModuleWidth width = CitizenCTS310IIQRCodeModuleWidth.x3,
            CitizenCTS310IIQRCodeErrorCorrectionLevel errorCorrectionLevel = CitizenCTS310IIQRCodeErrorCorrectionLevel.L,
            params byte[] data)
        {
            SpecifyQRCodeModel(model);
            SetModuleWidthOfQRCode(width);
            SpecifyQRCodeErrorCorrectionLevel(errorCorrectionLevel);
            StoreReceivedDataTo2DCodeDataStorageArea(data);
            Print2DCodeDataIn2DCodeDataStorageArea();
        }
   
        // cn, fn=65 Model name
        private void SpecifyQRCodeModel(CitizenCTS310IIQRCodeModel model = CitizenCTS310IIQRCodeModel.Model2)
        {
            const int pL = 4;
            const int pH = 0;
            const int cn = 49;
            const int fn = 65;
            var n1 = (byte)model;
            const int n2 = 0;

            ProtocolImplementation.SendCommand(
                29,
                (byte)'(',
                (byte)'k',
                pL,
                pH,
                cn,
                fn,
                n1,
                n2
            );
        }

        // cn=49, fn=67 Module Width of 2D Code
        private void SetModuleWidthOfQRCode(CitizenCTS310IIQRCodeModuleWidth moduleWidth = CitizenCTS310IIQRCodeModuleWidth.x3)
        {
            const int pL = 3;
            const int pH = 0;
            const int cn = 49;
            const int fn = 67;
            var n = (byte)moduleWidth;

            ProtocolImplementation.SendCommand(
                29,
                (byte)'(',
                (byte)'k',
                pL,
                pH,
                cn,
                fn,
                n
            );
        }

        // cn, fn=69, Error Correction Level
        private void SpecifyQRCodeErrorCorrectionLevel(CitizenCTS310IIQRCodeErrorCorrectionLevel errorCorrectionLevel)
        {
            const int pL = 3;
            const int pH = 0;
            const int cn = 49;
            const int fn = 69;
            var n = (byte)errorCorrectionLevel;

            ProtocolImplementation.SendCommand(
                29,
                (byte)'(',
                (byte)'k',
                pL,
                pH,
                cn,
                fn,
                n
            );
        }

        // cn, fn=80 Store data in Symbol character area
        private void StoreReceivedDataTo2DCodeDataStorageArea(byte[] data)
        {
            var length = 3 + data.Length;
            var pL = (byte)(length % 256);
            var pH = (byte)(length / 256);
            const int cn = 49;
            const int fn = 80;
            const int m = 48;

            ProtocolImplementation.SendCommand(
                new byte[]
                {
                    29,
                    (byte)'(',
                    (byte)'k',
                    pL, 
                    pH,
                    cn,
                    fn,
                    m
                }.Concat(data).ToArray()
            );
        }
        
        // cn, fn=81 Print the symbol stored in symbol storage area
        private void Print2DCodeDataIn2DCodeDataStorageArea()
        {
            const int pL = 3;
            const int pH = 0;
            const int cn = 49;
            const int fn = 81;
            const int m = 48;

            ProtocolImplementation.SendCommand(
                29,
                (byte)'(',
                (byte)'k',
                pL,
                pH,
                cn,
                fn,
                m
            );
        }

        // Initialize printer
        // [Name]          Initialization
        // 
        // [Format]	       ASCII	ESC @
        // 			          Decimal	27 64
        // 
        // [Description]   - Clears current line buffer. 
        // 							     - Clears Print buffer. 
        // 							     - Restores the default setting. In page mode, page mode is cancelled.
        public void InitializePrinter()
        {
            ProtocolImplementation.SendCommand(
                27,
                (byte)'@'
            );
        }

        // Set Horizontal And Vertical Minimum Motion Units
        // [Name]          Set Horizontal And Vertical Minimum Motion Units
        // 
        // [Format]	       ASCII	GS P x y
        // 			          Decimal	29 80 x y
        // 
        // [Description]   Effective dot spacing = x | y    (Resolution 203 dpi)
        // 							                    Set the 1/8 mm when
        // 							                     it is x=4, y=4.
        public void SetHorizontalAndVerticalMinimumMotionUnits(byte x, byte y)
        {
            ProtocolImplementation.SendCommand(
                29,
                (byte)'P',
                x,
                y
            );
        }

        // Buzzer In/Out ON
        // [Name]          Buzzer In/Out ON
        // 
        // [Format]	       ASCII	ESC RS
        // 			          Decimal	27 30
        // 
        // [Description]   Option function command
        // 							     Controls buzzer when an abnormal status occurs while  the printer 
        // 							     is BUSY(off-line) and In/Out is on.
        // 
        // 							     - 1 long basic beep   : When the printer becomes BUSY(off-line) due to 
        // 							                             an error status occurring while printing data.
        // 							     - 2 continuous beeps  : When the printer cover opens while  the printer is 
        // 							                             BUSY(off-line).
        // 							     - 3 continuous beeps  : When the printer becomes BUSY(off-line) due to 
        // 							                             a paper empty sensor while printing.
        // 							     - 10 continuous beeps : When a cutter error occurs in the status 
        // 							                             of P.OUT(on-line)/stop.
        // 							     - Buzzer is not available whilethe printer is in an error status.
        // 							     - The first sound is a long beep while continuous beeps are short beeps.
        public void MakeBeep()
        {
            ProtocolImplementation.SendCommand(
                27,
                (byte)'\x1e'
            );
        }

        public void Buffer(String source)
        {
            Buffer(DefaultEncoding, source);
        }

        public void Buffer(int codePage, String source)
        {
            Buffer(Encoding.GetEncoding(codePage), source);
        }

        public void Buffer(Encoding encoding, String source)
        {
            Buffer(source.GetBytes(encoding));
        }

        protected void Buffer(params byte[] source)
        {
            ProtocolImplementation.SendCommand(source);
        }

        protected static void AssertBitMask(BitArray source, params Boolean?[] responseMask)
        {
            for (var i = 0; i < responseMask.Length; i++)
            {
                var bitMask = responseMask[i];
                if (bitMask.HasValue)
                {
                    AssertBitMask(source, i, bitMask.Value);
                }
            }
        }

        protected static void AssertBitMask(BitArray source, Int32 bitIndex, Boolean bitMask)
        {
            AssertionHelper.AssertThat(source[bitIndex])
                .IsEqualTo(bitMask)
                .Return<AssertionException>(
                    "CitizenCTS310IIDeviceDriver: Device response assertion failed - bit {0} should be fixed to {1}"
                        .FillWith(bitIndex, bitMask
                            ? "ON"
                            : "OFF")
                );
        }
    }
}
