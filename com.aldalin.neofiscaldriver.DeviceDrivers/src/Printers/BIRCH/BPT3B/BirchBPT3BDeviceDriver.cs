using System;
using System.Collections;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Responses.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B
{
    /// <summary>
    ///     Реализация драйвера принтера-буфера чеков Birch BPT-3B.
    /// </summary>
    public class BirchBPT3BDeviceDriver : ASCII
    {
        /// <summary>
        ///     Обеспечивает реализаю коммуникаций, специфицированных протоколом общения с устройством.
        /// </summary>
        protected BirchBPT3BProtocolImplementation ProtocolImplementation { get; set; }

        /// <summary>
        ///     Кодировка по умолчанию.
        /// </summary>
        protected Encoding DefaultEncoding { get; set; }

        /// <summary>
        ///     Конструктор.
        /// </summary>
        /// <param name="protocolImplementation">Реализация коммуникаций.</param>
        public BirchBPT3BDeviceDriver(BirchBPT3BProtocolImplementation protocolImplementation)
        {
            ProtocolImplementation = protocolImplementation;
            DefaultEncoding = Encoding.GetEncoding(866);
        }

        #region Command Methods

        /// <summary>
        ///     Выполняет команду печати и перевода строки.
        /// </summary>
        public void PrintAndLineFeed()
        {
            ProtocolImplementation.SendCommand(0x0A);
        }

        /// <summary>
        ///     Выполняет команду перемещения на n*0.125 миллиметра.
        /// </summary>
        /// <param name="n">Количество точек для перемещения.</param>
        public void PrintAndFeedNDotRows(byte n)
        {
            ProtocolImplementation.SendCommand(0x1B, 0x4A, n); // ESC J n
        }

        /// <summary>
        ///     Выполняет команду вертикального перемещения на n строк.
        /// </summary>
        /// <param name="n">Количество строк для перемещения.</param>
        public void PrintAndFeedNLines(byte n)
        {
            ProtocolImplementation.SendCommand(0x1B, 0x64, n); // ESC d n
        }

        /// <summary>
        ///     Выполняет команду установки межсимвольного интервала (справа).
        /// </summary>
        /// <param name="n">Размер интревала в точках (горизонтальное направление).</param>
        public void SetCharacterRightSideSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(0x1B, 0x20, n);
        }

        /// <summary>
        ///     Выполняет команду выбора режима печати.
        /// </summary>
        /// <param name="characterFont">Шрифт.</param>
        /// <param name="emphasized">Режим аппаратного выделения завышения.</param>
        /// <param name="doubleHigh">Режим завышения.</param>
        /// <param name="doubleWide">Режим двойной печати.</param>
        /// <param name="underlined">Режим подчеркивания символов.</param>
        public void SelectPrintModes(BirchBPT3BFont characterFont = BirchBPT3BFont.A, bool emphasized = false,
            bool doubleHigh = false, bool doubleWide = false, bool underlined = false)
        {
            var mode = new BitArray(new[]
            {
                characterFont == BirchBPT3BFont.B, false, false, emphasized, doubleHigh, doubleWide, false, underlined
            });
            var encoded = mode.ToByte();
            ProtocolImplementation.SendCommand(0x1B, 0x21, encoded);           // Esc ! n
        }

        /// <summary>
        ///     Выполняет команду выбора шрифта.
        /// </summary>
        /// <param name="characterFont">Шрифт.</param>
        public void SelectCharacterFont(BirchBPT3BFont characterFont)
        {
            var encoded = (byte)characterFont;
            ProtocolImplementation.SendCommand(0x1B, 0x4D, encoded);         // ESC M n
        }

        /// <summary>
        ///     Выполняет команду выбора кодовой страницы.
        /// </summary>
        /// <param name="characterCodeTable">Кодовая страница.</param>
        public void SelectCharacterCodeTable(BirchBPT3BCharacterCodeTable characterCodeTable)
        {
            var encoded = (byte)characterCodeTable;
            ProtocolImplementation.SendCommand(0x1B, 0x74, encoded);         // ESC t n
        }

        /// <summary>
        ///     Выполняет команду выбора набора международных символов.
        /// </summary>
        /// <param name="characterSet">Набор символов.</param>
        public void SelectInternationalCharacterSet(BirchBPT3BCharacterSet characterSet)
        {
            var encoded = (byte)characterSet;
            ProtocolImplementation.SendCommand(0x1B, 0x52, encoded);         // ESC R n
        }

        /// <summary>
        ///     Выполняет команду выбора типа выравнивания.
        /// </summary>
        /// <param name="justification">Выравнивание.</param>
        public void SelectJustification(BirchBPT3BJustification justification)
        {
            var encoded = (byte)justification;
            ProtocolImplementation.SendCommand(0x1B, 0x61, encoded); // ESC a n
        }

        /// <summary>
        ///     Выполняет команду установки левого поля.
        /// </summary>
        /// <param name="n">Ширина в точках.</param>
        public void SetLeftMargin(ushort n)
        {
            var nl = (byte)(n % 256);
            var nh = (byte)(n / 256);
            ProtocolImplementation.SendCommand(0x1D, 0x4C, nl, nh); // GS L NL NH
        }

        /// <summary>
        ///     Выполняет команду установки ширины печати.
        /// </summary>
        /// <param name="n">Ширина в точках.</param>
        public void SetPrintingAreaWidth(ushort n)
        {
            var nl = (byte)(n % 256);
            var nh = (byte)(n / 256);
            ProtocolImplementation.SendCommand(0x1D, 0x57, nl, nh); // GS W NL NH
        }

        /// <summary>
        ///     Выполняет команду установки значения межстрочного интервала.
        /// </summary>
        /// <param name="n">Расстояние в точках.</param>
        public void SetLineSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(0x1B, 0x33, n); // ESC 3 n
        }

        /// <summary>
        ///     Выполняет команду печати растрового изображения.
        /// </summary>
        /// <param name="imageMode">Режим растрового изображения.</param>
        /// <param name="width">Ширина бита изображения (в байтах).</param>
        /// <param name="height">Высота бита изображения (в рядах).</param>
        /// <param name="graphicData">Бит изображения.</param>
        public void PrintRasterBitImage(BirchBPT3BRasterBitImageMode imageMode, int width, int height, params byte[] graphicData)
        {
            var mode = (byte)imageMode;
            var xl = (byte)(width % 256);
            var xh = (byte)(width / 256);
            var yl = (byte)(height % 256);
            var yh = (byte)(height / 256);
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x76, 0x30, mode, xl, xh, yl, yh }.Concat(graphicData).ToArray());
        }

        /// <summary>
        ///     Запрашивает статус устройства.
        /// </summary>
        /// <returns>Возвращает статус устройства.</returns>
        public BirchBPT3BRealTimeFullStatus RealTimeFullStatusTransmission()
        {
            var printerStatus = RealTimePrinterStatusTransmission();
            if (printerStatus == null) { throw new BirchBPT3BDriverException("Нет связи с устройством"); }
            var offlineStatus = RealTimeOfflineStatusTransmission();
            if (offlineStatus == null) { throw new BirchBPT3BDriverException("Нет связи с устройством"); }
            var errorStatus = RealTimeErrorStatusTransmission();
            if (errorStatus == null) { throw new BirchBPT3BDriverException("Нет связи с устройством"); }
            var paperStatus = RealTimePaperStatusTransmission();
            if (paperStatus == null) { throw new BirchBPT3BDriverException("Нет связи с устройством"); }
            return new BirchBPT3BRealTimeFullStatus(printerStatus, offlineStatus, errorStatus, paperStatus);
        }

        /// <summary>
        /// Запрашивает статус принтера. 
        /// </summary>
        /// <returns>Статус принтера либо NULL, если таймаут операции выполнения.</returns>
        public BirchBPT3BRealTimePrinterStatus RealTimePrinterStatusTransmission()
        {
            var status = RealTimeStatusTransmission(BirchBPT3BStatusType.PrinterStatus);
            return status == null
                ? null
                : new BirchBPT3BRealTimePrinterStatus
                {
                    DrawerSignalHigh = status[2],
                    OnlineStatus = !status[3],
                };
        }

        /// <summary>
        /// Запрашивает состояние отказа в печати. 
        /// </summary>
        /// <returns>Состояние отказа в печати либо NULL, если таймаут операции выполнения.</returns>
        public BirchBPT3BRealTimeOfflineStatus RealTimeOfflineStatusTransmission()
        {
            var status = RealTimeStatusTransmission(BirchBPT3BStatusType.OfflineStatus);
            return status == null
                ? null
                : new BirchBPT3BRealTimeOfflineStatus
                  {
                      CoverOpen = status[2],
                      FeedSwitchPressed = status[3],
                      PrintingStoppedOfPaperOut = status[5],
                      ErrorOccured = status[6]
                  };
        }

        /// <summary>
        /// Запрашивает состояние ошибки. 
        /// </summary>
        /// <returns>Состояние ошибки либо NULL, если таймаут операции выполнения.</returns>
        public BirchBPT3BRealTimeErrorStatus RealTimeErrorStatusTransmission()
        {
            var status = RealTimeStatusTransmission(BirchBPT3BStatusType.ErrorStatus);
            return status == null
                ? null
                : new BirchBPT3BRealTimeErrorStatus
                {
                    AutoCutterErrorOccurred = status[3],
                    UnrecoverableErrorOccurred = status[5],
                    AutoRecoverableErrorOccurred = status[6],
                };
        }

        /// <summary>
        /// Запрашивает состояние платежной ленты.
        /// </summary>
        /// <returns>Состояние платежной ленты либо NULL, если таймаут операции выполнения.</returns>
        public BirchBPT3BRealTimePaperStatus RealTimePaperStatusTransmission()
        {
            var status = RealTimeStatusTransmission(BirchBPT3BStatusType.PaperStatus);
            return status == null
                ? null
                : new BirchBPT3BRealTimePaperStatus
                  {
                      PaperLow = status[2] || status[3],
                      PaperOut = status[5] || status[6]
                  };
        }

        /// <summary>
        /// Выполняет команду запроса статуса устройства.
        /// </summary>
        /// <param name="statusType">Тип статуса для запроса.</param>
        /// <returns>Битовая строка с информацией.</returns>
        protected BitArray RealTimeStatusTransmission(BirchBPT3BStatusType statusType)
        {
            var encoded = (byte)statusType;
            var status = ProtocolImplementation.ExecuteCommand(0x10, 0x04, encoded);      // DLE EOT n
            if (status == null) { return null; }
            AssertBitMask(status, false, true, null, null, true, null, null, false);
            return status;
        }

        /// <summary>
        ///     Выполняет команду выбора типа резака.
        /// </summary>
        /// <param name="cutMode">Тип выбора работы резака.</param>
        /// <param name="n">Смещение строки в порах при неполном резе.</param>
        public void SelectCutModeAndCutPaper(BirchBPT3BCutMode cutMode, byte n = 0)
        {
            var encoded = (byte)cutMode;
            switch (cutMode)
            {
                case BirchBPT3BCutMode.PartialCut:
                    ProtocolImplementation.SendCommand(0x1D, 0x56, encoded);     // GS V m
                    break;
                case BirchBPT3BCutMode.FeedAndPartialCut:
                    ProtocolImplementation.SendCommand(0x1D, 0x56, encoded, n);  // GS V m n
                    break;
            }
        }

        /// <summary>
        ///     Выполняет команду задания положения печати символов штриховых кодов.
        /// </summary>
        /// <param name="position">Позиция.</param>
        public void SetPrintingPositionForHRICharacters(BirchBPT3BBarcodeHRIPrintingPosition position = BirchBPT3BBarcodeHRIPrintingPosition.None)
        {
            var encoded = (byte)position;
            ProtocolImplementation.SendCommand(0x1D, 0x48, encoded);             // GS H n
        }

        /// <summary>
        ///     Выполняет команду выбора шрифта символов штриховых кодов.
        /// </summary>
        /// <param name="font">Шрифт.</param>
        public void SelectFontForHRICharacters(BirchBPT3BFont font = BirchBPT3BFont.A)
        {
            var encoded = (byte)font;
            ProtocolImplementation.SendCommand(0x1D, 0x66, encoded);             // GS f n
        }

        /// <summary>
        ///     Выполняет команду задания ширины штриховых кодов.
        /// </summary>
        /// <param name="size">Ширина.</param>
        public void SetBarcodeWidth(BirchBPT3BBarcodeHorizontalSize size = BirchBPT3BBarcodeHorizontalSize.Size3)
        {
            var encoded = (byte)size;
            ProtocolImplementation.SendCommand(0x1D, 0x77, encoded); // GS w n
        }

        /// <summary>
        ///     Выполняет команду задания высот штриховых кодов.
        /// </summary>
        /// <param name="value">Высота в точках.</param>
        public void SetBarcodeHeight(byte value = 162)
        {
            var encoded = value;
            ProtocolImplementation.SendCommand(0x1D, 0x68, encoded); // GS h n
        }

        /// <summary>
        ///     Выполняет команду печати штрихового кода -v1.
        /// </summary>
        /// <param name="barcode">Содержимое штрихового кода.</param>
        /// <param name="type">Тип штрихового кода.</param>
        public void PrintBarcodeV1(string barcode, BirchBPT3BBarcodeV1Type type)
        {
            ProtocolImplementation.SendCommand(
                new ByteArrayWriter(DefaultEncoding)
                    .WriteByte(0x1D)
                    .WriteByte(0x6B) // GS k m d1 …dkNUL
                    .WriteByte((byte)type)
                    .WriteText(barcode)
                    .WriteByte(0x00)
                    .ToArray());
        }

        /// <summary>
        ///     Выполняет команду печати штрихового кода -v2.
        /// </summary>
        /// <param name="barcode">Содержимое штрихового кода.</param>
        /// <param name="type">Тип штрихового кода.</param>
        public void PrintBarcodeV2(string barcode, BirchBPT3BBarcodeV2Type type)
        {
            var encodedType = (byte)type;
            var encodedBarcodeLength = (byte)barcode.Length;

            ProtocolImplementation.SendCommand(
                new ByteArrayWriter(DefaultEncoding)
                    .WriteByte(0x1D)
                    .WriteByte(0x6B) // GS k m n d1 …dk
                    .WriteByte(encodedType)
                    .WriteByte(encodedBarcodeLength)
                    .WriteText(barcode)
                    .ToArray());
        }

        /// <summary>
        ///     Выполняет команду отмены кандзи-режима.
        /// </summary>
        public void CancelKanjiCharacterMode()
        {
            ProtocolImplementation.SendCommand(0x1C, 0x2E);
        }

        /// <summary>
        ///     Печать кода QR.
        /// </summary>
        /// <param name="width">Ширина.</param>
        /// <param name="errorCorrectionLevel">Уровень коррекции ошибок.</param>
        /// <param name="data">Строка печати кода QR.</param>
        public void PrintQRCode(
            BirchBPT3BQRCodeModuleWidth width = BirchBPT3BQRCodeModuleWidth.x3,
            BirchBPT3BQRCodeErrorCorrectionLevel errorCorrectionLevel = BirchBPT3BQRCodeErrorCorrectionLevel.L,
            params byte[] data)
        {
            SetModuleWidthOfQRCode(width);
            SpecifyQRCodeErrorCorrectionLevel(errorCorrectionLevel);
            StoreReceivedDataTo2DCodeDataStorageArea(data);
            Print2DCodeDataIn2DCodeDataStorageArea();
        }

        /// <summary>
        ///     Выполняет команду установки размера модуля символа QRCode.
        /// </summary>
        /// <param name="moduleWidth">Ширина модуля.</param>
        private void SetModuleWidthOfQRCode(BirchBPT3BQRCodeModuleWidth moduleWidth = BirchBPT3BQRCodeModuleWidth.x3)
        {
            byte pL = 0x30, pH = 0x67;
            byte n = (byte)moduleWidth;
            ProtocolImplementation.SendCommand(0x1D, 0x28, 0x6B, pL, pH, n); // GS ( k pL pH cn fn n
        }

        /// <summary>
        ///     Выполняет команду установки уровня коррекции ошибок QRCode.
        /// </summary>
        /// <param name="errorCorrectionLevel">Уровень коррекции ошибок.</param>
        private void SpecifyQRCodeErrorCorrectionLevel(BirchBPT3BQRCodeErrorCorrectionLevel errorCorrectionLevel)
        {
            byte pL = 0x30, pH = 0x69;
            byte n = (byte)errorCorrectionLevel;
            ProtocolImplementation.SendCommand(0x1D, 0x28, 0x6B, pL, pH, n); // GS ( k pL pH cn fn n
        }

        /// <summary>
        ///     Сохраняет в область хранения 2-мерного кода данные.
        /// </summary>
        /// <param name="data">Данные для хранения.</param>
        private void StoreReceivedDataTo2DCodeDataStorageArea(byte[] data)
        {
            var length = data.Length;
            var pL = (byte)(length % 256);
            var pH = (byte)(length / 256);

            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x28, 0x6B, 0x30, 0x80, pL, pH }.Concat(data).ToArray());
        }

        /// <summary>
        ///     Выполняет команду печати в области хранения 2-мерного кода данных.
        /// </summary>
        private void Print2DCodeDataIn2DCodeDataStorageArea()
        {
            byte pL = 0x30, pH = 0x81; // GS ( k pL pH cn fn m
            ProtocolImplementation.SendCommand(0x1D, 0x28, 0x6B, pL, pH);
        }
        /// <summary>
        /// Выполняет команду инициализации принтера.
        /// </summary>
        public void InitializePrinter()
        {
            ProtocolImplementation.SendCommand(0x1B, 0x40);
        }

        /// <summary>
        /// Выполняет команду инициализации минимальной единицы движения.
        /// </summary>
        /// <param name="x">Горизонтальное значение.</param>
        /// <param name="y">Вертикальное значение.</param>
        public void SetHorizontalAndVerticalMinimumMotionUnits(byte x, byte y)
        {
            ProtocolImplementation.SendCommand(0x1D, 0x50, x, y);
        }

        /// <summary>
        /// Выполняет команду подачи звукового сигнала.
        /// </summary>
        /// <param name="beepsCount">Количество циклов (1-9).</param>
        /// <param name="beepDuration">Длительность (время вкл.+выкл циклов) (1-9).</param>
        public void MakeBeep(byte beepsCount = 1, byte beepDuration = 1)
        {
            var n = beepsCount >= 1 ? (beepsCount > 9 ? (byte)9 : beepsCount) : (byte)1;
            var t = beepDuration >= 1 ? (beepDuration > 9 ? (byte)9 : beepDuration) : (byte)1;
            ProtocolImplementation.SendCommand(0x1B, 0x42, n, t);
        }

        /// <summary>
        /// Выполняет команду открытия денежного ящика.
        /// </summary>
        /// <param name="drawer">Ящик для открытия.</param>
        /// <param name="onTime">Время включения импульса (в мс).</param>
        /// <param name="offTime">Время выключения импульса (в мс).</param>
        public void GeneratePulseToOpenCashDrawer(BirchBPT3BDrawer drawer, ushort onTime, ushort offTime)
        {
            var encodedDrawer = (byte)drawer;
            var t1 = onTime / 2;
            var t2 = offTime / 2;
            var encodedOnTime = (byte)(t1 <= byte.MaxValue ? t1 : byte.MaxValue);
            var encodedOffTime = (byte)(t2 <= byte.MaxValue ? t2 : byte.MaxValue);

            ProtocolImplementation.SendCommand(0x1B, 0x70, encodedDrawer, encodedOnTime, encodedOffTime);
        }

        /// <summary>
        /// Выполняет буферизацию отображаемой строки. 
        /// </summary>
        /// <param name="source">Строка для буферизации.</param>
        public void Buffer(string source)
        {
            Buffer(DefaultEncoding, source);
        }

        /// <summary>
        /// Выполняет буферизацию отображаемой строки. 
        /// </summary>
        /// <param name="codePage">Кодовая страница, которую необходимо использовать для буферизации строки.</param>
        /// <param name="source">Строка для буферизации.</param>
        public void Buffer(int codePage, string source)
        {
            Buffer(Encoding.GetEncoding(codePage), source);
        }

        /// <summary>
        /// Выполняет буферизацию отображаемой строки. 
        /// </summary>
        /// <param name="encoding">Кодировка, которую необходимо использовать для буферизации строки.</param>
        /// <param name="source">Строка для буферизации.</param>
        public void Buffer(Encoding encoding, string source)
        {
            Buffer(source.GetBytes(encoding));
        }

        /// <summary>
        /// Выполняет буферизацию отображаемых байтов. 
        /// </summary>
        /// <param name="source">Байты для буферизации.</param>
        protected void Buffer(params byte[] source)
        {
            ProtocolImplementation.SendCommand(source);
        }
        
        #endregion

        #region Assertion Methods

        /// <summary>
        ///     Определяет, соответствует ли указанная битовая маска описанному формату.
        /// </summary>
        /// <param name="source">Битовая маска, вожвращённая устройством.</param>
        /// <param name="responseMask">
        ///     Возможное содержимое полей в битовой маске, возвращённой устройством:
        ///     - true, если поле должно содержать 1;
        ///     - false, если поле должно содержать 0;
        ///     - null, если информация в поле не имеет значения.
        /// </param>
        protected static void AssertBitMask(BitArray source, params bool?[] responseMask)
        {
            for (var i = 0; i < responseMask.Length; i++)
            {
                var bitMask = responseMask[i];
                if (bitMask != null)
                {
                    AssertBitMask(source, i, bitMask.Value);
                }
            }
        }

        /// <summary>
        ///     Определяет, соответствует ли указанный бит битовой маске, описанному формату.
        /// </summary>
        /// <param name="source">Битовая маска, вожвращённая устройством.</param>
        /// <param name="bitIndex">Индекс бита.</param>
        /// <param name="bitMask">Маска для указанного бита.</param>
        protected static void AssertBitMask(BitArray source, int bitIndex, bool bitMask)
        {
            AssertionHelper.AssertThat(source[bitIndex])
                .IsEqualTo(bitMask)                
                .Return<AssertionException>(
                    "BirchBPT3BDeviceDriver: Device response assertion failed - bit {0} should be fixed to {1}".FillWith(bitIndex, bitMask ? "ON" : "OFF"));
        }

        #endregion
    }

}
