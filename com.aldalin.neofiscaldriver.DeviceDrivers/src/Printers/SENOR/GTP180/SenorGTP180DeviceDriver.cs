using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180.Responses.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;
using System.Collections;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180
{
    /// <summary>
    /// Контракт драйвера принтера Senor GTP180.
    /// <para>Battery Free® Thermal Printer</para>
    /// </summary>
    public class SenorGTP180DeviceDriver : ASCII
    {
        protected SenorGTP180ProtocolImplementation ProtocolImplementation { get; set; }
        protected Encoding DefaultEncoding { get; set; }

        #region [---> Конструкторы <---]

        public SenorGTP180DeviceDriver(SenorGTP180ProtocolImplementation protocolImplementation)
        {
            ProtocolImplementation = protocolImplementation;
            DefaultEncoding = Encoding.GetEncoding(1251);
        }

        #endregion //[---> Конструкторы <---]

        #region [===> Функции 2.2 <===]

        /// <summary>
        /// Инициализация принтера
        /// </summary>
        public void InitializePrinter()
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x40 });
        }
        
        /// <summary>
        /// Закрытие режима печати Кандзи
        /// </summary>
        public void CancelKanjiCharacterMode()
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1C, 0x2E });
        }
        
        /// <summary>
        /// Установка горизонтального размера области печати
        /// </summary>
        /// <param name="n">Горизонтальный размер области печати (0 ≤ n ≤ 576; единицы измерения – 1 мм)</param>
        public void SetPrintingAreaWidth(ushort n)
        {
            byte nl = (byte)(n % 256);
            byte nh = (byte)(n / 256);
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x57, nl, nh });
        }
        
        /// <summary>
        /// Установка шага движения по вертикали/горизонтали
        /// </summary>
        public void SetHorizontalAndVerticalMinimumMotionUnits(byte x, byte y)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x50, x, y });
        }

        /// <summary>
        /// Установка междусимвольного отступа справа
        /// </summary>
        public void SetCharacterRightSideSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x20, n });
        }
        
        /// <summary>
        /// Установка абсолютной позиции левого поля
        /// </summary>
        /// <param name="n">Горизонтальный размер области печати (0 ≤ n ≤ 576; единицы измерения – 1 мм)</param>
        public void SetLeftMargin(ushort n)
        {
            byte nl = (byte)(n % 256);
            byte nh = (byte)(n / 256);
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x4C, nl, nh });
        }

        /// <summary>
        /// Установка межстрочного отступа
        /// </summary>
        public void SetLineSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x33, n });
        }

        /// <summary>
        /// Выбор выравнивания текста
        /// </summary>
        public void SelectJustification(SenorGTP180Justification justification)
        {
            var justificationByte = (byte)justification;
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x61, justificationByte });
        }
        
        /// <summary>
        /// Выбор кодовой страницы символов
        /// </summary>
        public void SelectCharacterCodeTable(SenorGTP180CharacterCodeTable characterCodeTable)
        {
            var characterCodeTableByte = (byte)characterCodeTable;
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x74, characterCodeTableByte });
        }
        
        /// <summary>
        /// Выбор международного набора символов
        /// </summary>
        public void SelectInternationalCharacterSet(SenorGTP180CharacterSet characterSet)
        {
            var characterSetByte = (byte)characterSet;
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x52, characterSetByte });
        }
        
        /// <summary>
        /// Выбор шрифта
        /// </summary>
        public void SelectCharacterFont(SenorGTP180Font characterFont)
        {
            var characterFontByte = (byte)characterFont;
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x4D, characterFontByte });
        }

        /// <summary>
        /// Зуммер
        /// </summary>
        /// <param name="beepsCount">Количество звуков (1 ≤ t ≤ 9)</param>
        /// <param name="beepDuration">Длительность одного звука (1 ≤ m ≤ 10; единицы измерения – 50 мс)</param>
        public void MakeBeep(byte beepsCount = 1, byte beepDuration = 1)
        {
            var t = beepsCount == 0 ? (byte)1 : beepsCount > 9 ? (byte)9 : beepsCount;
            var m = beepDuration == 0 ? (byte)1 : beepDuration > 10 ? (byte)10 : beepDuration;
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x42, t, m });
        }

        /// <summary>
        /// Выбор режимов печати
        /// </summary>
        /// <param name="characterFont">
        /// Выбор шрифта. Одна из следующих величин:
        /// <para>0 — шрифт А As JISX0201;</para>
        /// <para>1 — шрифт В As JISX0201.</para>
        /// </param>
        /// <param name="emphasized">
        /// Выделенный. Одна из следующих величин:
        /// <para>0 — не выделенный (Off);</para>
        /// <para>1 — выделенный (On).</para>
        /// </param>
        /// <param name="doubleHigh">
        /// Двойная высота печати. Одна из следующих величин:
        /// <para>0 — не выделенный (Off);</para>
        /// <para>1 — выделенный (On).</para>
        /// </param>
        /// <param name="doubleWide">
        /// Двойная ширина печати. Одна из следующих величин:
        /// <para>0 — не выделенный (Off);</para>
        /// <para>1 — выделенный (On).</para>
        /// </param>
        /// <param name="underlined">
        /// Подчёркивание. Одна из следующих величин:
        /// <para>0 — не выделенный (Off);</para>
        /// <para>1 — выделенный (On).</para>
        /// </param>
        public void SelectPrintModes(SenorGTP180Font characterFont = SenorGTP180Font.A,
            bool emphasized = false, bool doubleHigh = false, bool doubleWide = false, bool underlined = false)
        {
            var value = BinaryHelper.ToByte(new BitArray(new [] {
                characterFont == SenorGTP180Font.B,
                false,
                false,
                emphasized,
                doubleHigh,
                doubleWide,
                false,
                underlined
            }));

            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x21, value });
        }

        /// <summary>
        /// Печать и перевод строки
        /// </summary>
        public void PrintAndLineFeed()
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x0A });
        }
        
        /// <summary>
        /// Печать строки
        /// <para>Бинарный вывод исходной строки в принтер в кодировке по умолчанию</para>
        /// </summary>
        public void Buffer(string source)
        {
            Buffer(DefaultEncoding, source);
        }

        /// <summary>
        /// Печать строки
        /// <para>Бинарный вывод исходной строки в принтер в требуемую кодировку кодовой страницы</para>
        /// </summary>
        /// <param name="codePage">ID требуемой кодовой страницы</param>
        /// <param name="source">Исходная строка для записи</param>
        public void Buffer(int codePage, string source)
        {
            Buffer(Encoding.GetEncoding(codePage), source);
        }

        /// <summary>
        /// Печать строки
        /// <para>Бинарный вывод исходной строки в принтер в требуемую кодировку кодовой страницы</para>
        /// </summary>
        /// <param name="encoding">Групповая кодировка текста</param>
        /// <param name="source">Исходная строка для записи</param>
        public void Buffer(Encoding encoding, string source)
        {
            Buffer(source.GetBytes(encoding));
        }

        /// <summary>
        /// Печать строки
        /// <para>Бинарный вывод исходной строки в принтер в требуемую кодировку кодовой страницы</para>
        /// </summary>
        /// <param name="source">Исходная строка для записи</param>
        protected void Buffer(params byte[] source)
        {
            ProtocolImplementation.SendCommand(source);
        }

        /// <summary>
        /// Печать и подача n строк
        /// </summary>
        public void PrintAndFeedNLines(byte n)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x64, n });
        }

        /// <summary>
        /// Печать и подача n точечных строк
        /// </summary>
        public void PrintAndFeedNDotRows(byte n)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x4A, n });
        }

        /// <summary>
        /// Выполнить частичную отрезку
        /// </summary>
        public void PerformPartialKnifeCut()
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x6D });
        }

        /// <summary>
        /// Выбор режима отрезки и отрезка бумаги
        /// </summary>
        /// <param name="cutMode">
        /// Режим отрезки. Одна из следующих величин:
        /// <para>1 — частичная отрезка (Partial cut);</para>
        /// <para>66 — подача и частичная отрезка (только для HRI-принтера).</para>
        /// </param>
        /// <param name="n">
        /// Длина подаваемой перед отрезкой бумаги
        /// (0 ≤ n ≤255; единицы измерения - мм). Диапазон аргументов в случае использования Kanji-аргументов:
        /// 0 ≤ n ≤127. Допускается при m = 66.
        /// </param>
        public void SelectCutModeAndCutPaper(SenorGTP180CutMode cutMode, byte n = 0)
        {
            var cutModeValue = (byte)cutMode;

            switch (cutMode)
            {
                case SenorGTP180CutMode.PartialCut:
                    ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x56, cutModeValue });
                    break;

                case SenorGTP180CutMode.FeedAndPartialCut:
                    ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x56, cutModeValue, n });
                    break;
            }
        }
        
        /// <summary>
        /// Выбор типа 2D-штрихкода
        /// </summary>
        /// <param name="barcodeType">Тип 2D-штрихкода</param>
        public void Select2DBarcodeType(SenorGTP1802DBarcodeType barcodeType)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x5A, (byte)barcodeType });
        }

        /// <summary>
        /// Напечатать 2D штрихкод
        /// </summary>
        public void Print2DBarcode(byte m, byte n, byte k, params byte[] data)
        {
            var len = data.Length;
            var dl = (byte)(len % 256);
            var dh = (byte)(len / 256);
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x5A, m, n, k, dl, dh }.Concat(data).ToArray());
        }

        /// <summary>
        /// Печать QR-кода.
        /// <para>Алгоритм корректности:</para>
        /// <para>Structed append: Нет</para>
        /// <para>Режим ввода: 8-битный режим</para>
        /// <para>Кодовая страница: Заполняется в режиме производительности. Можно избежать путем ручного выбора кодовой таблицы путем вызова среды Kanji mode. Используя JIS-коды ан3, смешанная кодовая страница ан1.</para>
        /// <para>Аттрибут PDF 417: Нет</para>
        /// </summary>
        /// <param name="symbolVersion">0, 1–40 (задается количеством символов)</param>
        /// <param name="eccLevel">Уровень коррекции ошибок</param>
        /// <param name="moduleSize">Размер модуля</param>
        /// <param name="data">Печатаемые данные</param>
        public void PrintQRCode(SenorGTP180QRCodeSymbolVersion symbolVersion = SenorGTP180QRCodeSymbolVersion.Auto,
            SenorGTP180QRCodeECCLevel eccLevel = SenorGTP180QRCodeECCLevel.L,
            SenorGTP180QRCodeModuleSize moduleSize = SenorGTP180QRCodeModuleSize.x1, params byte[] data)
        {
            Select2DBarcodeType(SenorGTP1802DBarcodeType.QRCode);
            Print2DBarcode((byte)symbolVersion, (byte)eccLevel, (byte)moduleSize, data);
        }
        
        /// <summary>
        /// Печать растровых битовых изображений (Режим высокой скорости)
        /// <para>width * height * 8 = 288 000 бит = 35 kB данных</para>
        /// </summary>
        public void PrintRasterBitImage(SenorGTP180RasterBitImageMode imageMode, int width, int height,
            params byte[] graphicData)
        {
            var mValue = (byte)imageMode;
            var xl = (byte)(width % 256);
            var xh = (byte)(width / 256);
            var yl = (byte)(height % 256);
            var yh = (byte)(height / 256);
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x76, 0x30, mValue, xl, xh, yl, yh }.Concat(graphicData).ToArray());
        }

        /// <summary>
        /// Выбор с помощью битового образа
        /// <para>mValue = 0,1 8 / 72px 576 / {180, 360} = 640px</para>
        /// <para>mValue = 32;33 24 / 72px 576 / {180, 360} = 600px</para>
        /// </summary>
        public void SelectBitImageMode(SenorGTP180BitImageMode imageMode, params byte[] graphicData)
        {
            int multipier;
            switch (imageMode)
            {
                case SenorGTP180BitImageMode.Mode0:
                case SenorGTP180BitImageMode.Mode1:
                    multipier = 1;
                    break;

                case SenorGTP180BitImageMode.Mode32:
                case SenorGTP180BitImageMode.Mode33:
                    multipier = 3;
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            int v = graphicData.Length / multipier;
            var mValue = (byte)imageMode;
            var nl = (byte)(v % 256);
            var nh = (byte)(v / 256);
            ProtocolImplementation.SendCommand(new byte[] { 0x1B, 0x2A, mValue, nl, nh }.Concat(graphicData).ToArray());
        }

        /// <summary>
        /// Выбор шрифта для распознаваемых человеком (HRI) символов
        /// </summary>
        /// <param name="font">Выбор шрифта для HRI</param>
        public void SelectFontForHRICharacters(SenorGTP180Font font = SenorGTP180Font.A)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x66, (byte)font });
        }

        /// <summary>
        /// Установка положения печати символов для штрихкода
        /// </summary>
        /// <param name="position">
        /// Положение печати HRI-символов 0–3 ниже/выше/без штрихкода
        /// </param>
        public void SetPrintingPositionForHRICharacters(SenorGTP180BarcodeHRIPrintingPosition position = SenorGTP180BarcodeHRIPrintingPosition.None)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x48, (byte)position });
        }

        /// <summary>
        /// Установка левого промежутка печати штрихкода
        /// </summary>
        /// <param name="value">0 ≤ nL ≤ 576</param>
        public void SetBarcodePrintingLeftSpace(byte value)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x78, value });
        }

        /// <summary>
        /// Установка ширины штрихкода
        /// </summary>
        public void SetBarcodeWidth(SenorGTP180BarcodeHorizontalSize size = SenorGTP180BarcodeHorizontalSize.Size3)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x77, (byte)size });
        }

        /// <summary>
        /// Установка высоты штрихкода
        /// </summary>
        /// <param name="value">0 ≤ n ≤ 255; 162 по умолчанию</param>
        public void SetBarcodeHeight(byte value = 162)
        {
            ProtocolImplementation.SendCommand(new byte[] { 0x1D, 0x68, value });
        }

        /// <summary>
        /// Печать штрихкода v1.0
        /// </summary>
        public void PrintBarcodeV1(string barcode, SenorGTP180BarcodeV1Type type)
        {
            var buffer = new ByteArrayWriter(DefaultEncoding)
                .WriteByte(0x1D)
                .WriteByte(0x6B)
                .WriteByte((byte)type)
                .WriteText(barcode)
                .WriteByte(0x00)
                .ToArray();

            ProtocolImplementation.SendCommand(buffer);
        }
        
        /// <summary>
        /// Печать штрихкода v2.0
        /// </summary>
        public void PrintBarcodeV2(string barcode, SenorGTP180BarcodeV2Type type)
        {
            var buffer = new ByteArrayWriter(DefaultEncoding)
                .WriteByte(0x1D)
                .WriteByte(0x6B)
                .WriteByte((byte)type)
                .WriteByte((byte)barcode.Length)
                .WriteText(barcode)
                .ToArray();

            ProtocolImplementation.SendCommand(buffer);
        }

        #endregion //[===> Функции 2.2 <===]

        #region [===> Функции 3.9 <===]

        /// <summary>
        /// Передача 1-байтового значения функции запроса состояния
        /// </summary>
        /// <returns>Возвращает полностью заполненный объект <see cref="SenorGTP180RealTimeFullStatus" />.</returns>
        public SenorGTP180RealTimeFullStatus RealTimeFullStatusTransmission()
        {
            var printerStatus = RealTimePrinterStatusTransmission();
            if (printerStatus == null)
            {
                throw new SenorGTP180DriverException("Нет связи с устройством");
            }

            var offlineStatus = RealTimeOfflineStatusTransmission();
            if (offlineStatus == null)
            {
                throw new SenorGTP180DriverException("Нет связи с устройством");
            }

            var errorStatus = RealTimeErrorStatusTransmission();
            if (errorStatus == null)
            {
                throw new SenorGTP180DriverException("Нет связи с устройством");
            }

            var paperStatus = RealTimePaperStatusTransmission();
            if (paperStatus == null)
            {
                throw new SenorGTP180DriverException("Нет связи с устройством");
            }

            return new SenorGTP180RealTimeFullStatus(printerStatus, offlineStatus, errorStatus, paperStatus);
        }

        /// <summary>
        /// Передача 1-байтового значения функции запроса состояния принтера
        /// </summary>
        /// <returns>Возвращает полностью заполненный объект <see cref="SenorGTP180RealTimePrinterStatus" />.</returns>
        public SenorGTP180RealTimePrinterStatus RealTimePrinterStatusTransmission()
        {
            var bitArray = ProtocolImplementation.ExecuteCommand(new byte[] { 0x10, 0x04, 0x01 });
            
            if (bitArray == null) 
                return null;

            AssertBitMask(bitArray, false, true, null, null, true, null, null, false);

            return new SenorGTP180RealTimePrinterStatus {DrawerSignalHigh = bitArray[2]};
        }

        /// <summary>
        /// Передача 1-байтового значения функции запроса автономного состояния
        /// </summary>
        /// <returns>Возвращает полностью заполненный объект <see cref="SenorGTP180RealTimeOfflineStatus" />.</returns>
        public SenorGTP180RealTimeOfflineStatus RealTimeOfflineStatusTransmission()
        {
            var bitArray = ProtocolImplementation.ExecuteCommand(new byte[] { 0x10, 0x04, 0x02 });
            
            if (bitArray == null) 
                return null;

            AssertBitMask(bitArray, false, true, null, null, true, null, null, false);

            return new SenorGTP180RealTimeOfflineStatus
            {
                PlatenOpen = bitArray[2],
                FeedButtonPressed = bitArray[3],
                ErrorOccured = bitArray[6]
            };
        }

        /// <summary>
        /// Передача 1-байтового значения функции запроса состояния ошибки
        /// </summary>
        /// <returns>Возвращает полностью заполненный объект <see cref="SenorGTP180RealTimeErrorStatus" />.</returns>
        public SenorGTP180RealTimeErrorStatus RealTimeErrorStatusTransmission()
        {
            var bitArray = ProtocolImplementation.ExecuteCommand(new byte[] { 0x10, 0x04, 0x03 });

            if (bitArray == null) 
                return null;

            AssertBitMask(bitArray, false, true, null, null, true, null, null, false);

            return new SenorGTP180RealTimeErrorStatus
            {
                AutoCutterError = bitArray[3],
                UnrecoverableError = bitArray[5],
                AutoRecoverableError = bitArray[6]
            };
        }

        /// <summary>
        /// Передача 1-байтового значения функции запроса состояния датчика бумаги
        /// </summary>
        /// <returns>Возвращает полностью заполненный объект <see cref="SenorGTP180RealTimePaperStatus" />.</returns>
        public SenorGTP180RealTimePaperStatus RealTimePaperStatusTransmission()
        {
            var bitArray = ProtocolImplementation.ExecuteCommand(new byte[] { 0x10, 0x04, 0x04 });
            
            if (bitArray == null) 
                return null;

            AssertBitMask(bitArray, false, true, null, null, true, null, null, false);

            return new SenorGTP180RealTimePaperStatus
            {
                PaperLow = bitArray[2] || bitArray[3],
                PaperOut = bitArray[5] || bitArray[6]
            };
        }

        #endregion //[===> Функции 3.9 <===]

        #region [===> Вспомогательные методы <===]

        protected static void AssertBitMask(BitArray source, params bool?[] responseMask)
        {
            for (int i = 0; i < responseMask.Length; i++)
            {
                bool? condition = responseMask[i];
                if (condition != null)
                {
                    AssertBitMask(source, i, (bool)condition);
                }
            }
        }

        protected static void AssertBitMask(BitArray source, int bitIndex, bool bitMask)
        {
            AssertionHelper.AssertThat(source[bitIndex])
                .IsEqualTo(bitMask)
                .Return<AssertionException>("SenorGTP180DeviceDriver: Device response assertion failed - bit {0} should be fixed to {1}".FillWith(bitIndex, bitMask ? "ON" : "OFF"), null);
        }

        #endregion //[===> Вспомогательные методы <===]
    }
}
