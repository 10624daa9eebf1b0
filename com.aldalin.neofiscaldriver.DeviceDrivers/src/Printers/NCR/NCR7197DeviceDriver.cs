namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.Text;

    using com.aldalin.brasalor.Commons.Helpers;
    using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
    using com.aldalin.brasalor.Commons.Validation.Assertions;
    using com.aldalin.brasalor.Commons.Validation.Exceptions;
    using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Enums;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Exceptions;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Helpers;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses.Statuses;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;

    /// <summary>
    /// Представляет собой реализацию драйвера принтера NCR 7197.
    /// </summary>
    public class NCR7197DeviceDriver : ASCII
    {
        /// <summary>
        /// Получает реализацию протокола работы с устройством.
        /// </summary>
        protected NCR7197ProtocolImplementation ProtocolImplementation { get; set; }

        /// <summary>
        /// Получает кодировку, которая будет использована для кодировки строк по умолчанию.
        /// </summary>
        protected Encoding DefaultEncoding { get; set; }

        /// <summary>
        /// Получает кодовую страницу, используемую в устройстве.
        /// </summary>
        public NCR7197CodePage CodePage { get; protected set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NCR7197DeviceDriver"/>, используя в качестве реализации протокола указанную.
        /// </summary>
        /// <param name="protocolImplementation">Реализация протокола работы с устройством.</param>
        public NCR7197DeviceDriver(NCR7197ProtocolImplementation protocolImplementation)
        {
            ProtocolImplementation = protocolImplementation;

            SetCodePage(NCR7197CodePage.USEnglish);
        }

        /// <summary>
        /// Устанавливает текущую кодовую страницу.
        /// </summary>
        /// <param name="value">Кодовая страница.</param>
        public void SetCodePage(NCR7197CodePage value)
        {
            CodePage = value;
            DefaultEncoding = NCR7197CodePageHelper.GetEncoding(CodePage);
        }

        /// <summary>
        /// Очищает буфер печати.
        /// </summary>
        public void ClearPrinter()
        {
            ProtocolImplementation.SendCommand(0x10);
        }

        /// <summary>
        /// Производит полный отрез чека.
        /// </summary>
        public void PerformFullKnifeCut()
        {
            ProtocolImplementation.SendCommand(0x1b, 0x69);
        }

        /// <summary>
        /// Производит частичный отрез чека.
        /// </summary>
        public void PerformPartialKnifeCut()
        {
            ProtocolImplementation.SendCommand(0x1b, 0x6d);
        }

        /// <summary>
        /// Генерирует звуковой сигнал.
        /// </summary>
        public void GenerateTone()
        {
            ProtocolImplementation.SendCommand(0x1b, 0x07);
        }

        /// <summary>
        /// Программный сброс, обозначая конечное положение начала строки, будущее.
        /// </summary>
        public void InitializePrinter()
        {
            ProtocolImplementation.SendCommand(0x1b, 0x40);
        }

        /// <summary>
        /// Выбирает датчики остановки печати.
        /// </summary>
        /// <param name="receiptLow">Чек заканчивается.</param>
        public void SelectSensorsToStopPrinting(bool receiptLow)
        {
            var receiptLowSensor = (byte)(receiptLow ? 1 : 0);
            ProtocolImplementation.SendCommand(0x1b, 0x63, 0x34, receiptLowSensor);
        }

        /// <summary>
        /// Отключает кнопки лицевой панели.
        /// </summary>
        /// <param name="disable">Признак отключения возможности выдачи нормального или режима повторной прокрутки бумаги.</param>
        public void EnableOrDisablePanelButtons(bool disable)
        {
            var normalOrRefeed = (byte)(disable ? 1 : 0);
            ProtocolImplementation.SendCommand(0x1b, 0x63, 0x35, normalOrRefeed);
        }

        /// <summary>
        /// Генерирует тактовый сигнал для открытия денежного ящика.
        /// </summary>
        /// <param name="drawer">Денежный ящик.</param>
        /// <param name="onTime">Продолжительность открытия контакта выходного разъема.</param>
        /// <param name="offTime">Время для закрытия контакта выходного разъема.</param>
        public void GeneratePulseToOpenCashDrawer(NCR7197Drawer drawer, ushort onTime, ushort offTime)
        {
            var pin = (byte)drawer;
            var t1 = (byte)(onTime / 2 > byte.MaxValue ? byte.MaxValue : onTime / 2);
            var t2 = (byte)(offTime / 2 > byte.MaxValue ? byte.MaxValue : offTime / 2);

            ProtocolImplementation.SendCommand(0x1b, 0x70, pin, t1, t2);
        }

        /// <summary>
        /// Выбирает метод резки и производит резку, позиционирующую бумагу для печати.
        /// </summary>
        /// <param name="cutMode">Режим резки.</param>
        /// <param name="n">Этот параметр только для автоматического резака.</param>
        public void SelectCutModeAndCutPaper(NCR7197CutMode cutMode, byte n = 0)
        {
            var cutModeId = (byte)cutMode;

            switch (cutMode)
            {
                case NCR7197CutMode.FeedAndFullCut:
                case NCR7197CutMode.FeedAndPartialCut:

                    ProtocolImplementation.SendCommand(0x1d, 0x56, cutModeId, n);
                    break;

                case NCR7197CutMode.FullCut:
                case NCR7197CutMode.PartialCut:

                    ProtocolImplementation.SendCommand(0x1d, 0x56, cutModeId);
                    break;
            }
        }

        /// <summary>
        /// Печатает страницу самоконтроля.
        /// </summary>
        public void PrintTestForm()
        {
            ProtocolImplementation.SendCommand(0x1f, 0x74);
        }

        /// <summary>
        /// Выдает строчку и возвращает её начало печати в буфер печати.
        /// </summary>
        public void PrintAndFeedPaperOneLine()
        {
            ProtocolImplementation.SendCommand(0x0a);
        }

        /// <summary>
        /// Печатает строчку и выполняет возврат каретки к началу строки.
        /// </summary>
        public void PrintAndCarriageReturn()
        {
            ProtocolImplementation.SendCommand(0x0d);
        }

        /// <summary>
        /// Выдает N строчек бумаги и возвращает её начало печати в буфер печати.
        /// </summary>
        /// <param name="n">Число строчек для выдачи.</param>
        public void FeedNPrintLines(byte n)
        {
            ProtocolImplementation.SendCommand(0x14, n);
        }

        /// <summary>
        /// Выдает N точечных строчек и возвращает бумагу к началу напечатанной строчки в буфер печати.
        /// </summary>
        /// <param name="n">Число точечных строчек для выдачи.</param>
        public void FeedNDotRows(byte n)
        {
            ProtocolImplementation.SendCommand(0x15, n);
        }

        /// <summary>
        /// Устанавливает N дополнительных промежутков в точечных строках.
        /// </summary>
        /// <param name="n">Количество дополнительных точечных строк.</param>
        public void AddNExtraDotRows(byte n)
        {
            ProtocolImplementation.SendCommand(0x16, n);
        }

        /// <summary>
        /// Печатает буфер печати в активной области печати.
        /// </summary>
        public void Print()
        {
            ProtocolImplementation.SendCommand(0x17);
        }

        /// <summary>
        /// Устанавливает величину линейного интервала по умолчанию (линейный интервал 4,23 мм (1/6 дюйма)).
        /// </summary>
        public void SetLineSpacingToOneSixthOfAnInch()
        {
            ProtocolImplementation.SendCommand(0x1b, 0x32);
        }

        /// <summary>
        /// Устанавливает величину линейного интервала по умолчанию (линейный интервал n × (1/432) дюйма).
        /// </summary>
        /// <param name="n">Величина линейного интервала.</param>
        public void SetLineSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(0x1b, 0x33, n);
        }

        /// <summary>
        /// Выдает бумагу в буфер печати на указанное число точечных строчек.
        /// </summary>
        /// <param name="n">Число точечных строчек, которые нужно ввести в буфер печати.</param>
        public void PrintAndFeedPaper(byte n)
        {
            ProtocolImplementation.SendCommand(0x1b, 0x4a, n);
        }

        /// <summary>
        /// Печатает данные в буфере печати и выдает указанное число строчек.
        /// </summary>
        /// <param name="n">Число выдаваемых строчек.</param>
        public void PrintAndFeedNLines(byte n)
        {
            ProtocolImplementation.SendCommand(0x1b, 0x64, n);
        }

        /// <summary>
        /// Устанавливает минимальную единицу горизонтального и вертикального продвижения.
        /// </summary>
        /// <param name="x">Минимальное горизонтальное продвижение (= X × (1/200) дюйма).</param>
        /// <param name="y">Минимальное вертикальное продвижение (= Y × (1/360) дюйма).</param>
        public void SetHorizontalAndVerticalMinimumMotionUnits(byte x, byte y)
        {
            ProtocolImplementation.SendCommand(0x1d, 0x50, x, y);
        }

        /// <summary>
        /// Выполняет табулирование в точку горизонтальной табуляции.
        /// </summary>
        public void HorizontalTab()
        {
            ProtocolImplementation.SendCommand(0x09);
        }

        /// <summary>
        /// Устанавливает позицию табуляции.
        /// </summary>
        /// <param name="n">n - порядковый номер позиции табуляции, которую нужно установить.</param>
        public void SetColumn(byte n)
        {
            ProtocolImplementation.SendCommand(0x1b, 0x14, n);
        }

        /// <summary>
        /// Устанавливает точку печати как указанное расстояние от начала строки.
        /// </summary>
        /// <param name="n">Расстояние в дюймах (= н 1/200 дюйма).</param>
        public void SetAbsoluteStartingPosition(ushort n)
        {
            var nL = (byte)(n % 256);
            var nH = (byte)(n / 256);

            ProtocolImplementation.SendCommand(0x1b, 0x24, nL, nH);
        }

        /// <summary>
        /// Выравнивает всю печать в пределах одной строки.
        /// </summary>
        /// <param name="justification">Выравнивание.</param>
        public void SelectJustification(NCR7197Justification justification)
        {
            var justificationId = (byte)justification;
            ProtocolImplementation.SendCommand(0x1b, 0x61, justificationId);
        }

        /// <summary>
        /// Устанавливает размер левого поля.
        /// </summary>
        /// <param name="n">Размер левого поля.</param>
        public void SetLeftMargin(ushort n)
        {
            var nL = (byte)(n % 256);
            var nH = (byte)(n / 256);

            ProtocolImplementation.SendCommand(0x1d, 0x4c, nL, nH);
        }

        /// <summary>
        /// Устанавливает ширину области печати.
        /// </summary>
        /// <param name="n">Горизонтальная длина области печати.</param>
        public void SetPrintingAreaWidth(ushort n)
        {
            var nL = (byte)(n % 256);
            var nH = (byte)(n / 256);

            ProtocolImplementation.SendCommand(0x1d, 0x57, nL, nH);
        }

        /// <summary>
        /// Выбирает слишком широких символов.
        /// </summary>
        public void SelectDoubleWideCharacters()
        {
            ProtocolImplementation.SendCommand(0x12);
        }

        /// <summary>
        /// Выбирает обычные размеры букв.
        /// </summary>
        public void SelectSingleWideCharacters()
        {
            ProtocolImplementation.SendCommand(0x13);
        }

        /// <summary>
        /// Выбирает ширину знака в соответствии с установками.
        /// </summary>
        /// <param name="pitch">Ширина символа.</param>
        public void SelectPitch(NCR7197Pitch pitch)
        {
            ProtocolImplementation.SendCommand(0x1b, 0x16, (byte)pitch);
        }

        /// <summary>
        /// Устанавливает расстояние между буквами независимо, кроме шрифтов непропорциональных, в соответствии с шагом.
        /// </summary>
        /// <param name="n">Ширина интервала как n × (шаг соответствия букв / 180) дюйма.</param>
        public void SetCharacterRightSideSpacing(byte n)
        {
            ProtocolImplementation.SendCommand(0x1b, 0x20, n);
        }

        /// <summary>
        /// Выбирает режими печати.
        /// </summary>
        /// <param name="pitch">Выбор шрифта.</param>
        /// <param name="emphasized">Выбирает жирный шрифт.</param>
        /// <param name="doubleHigh">Выбирает слишком высоких символов.</param>
        /// <param name="doubleWide">Выбирает слишком широких символов.</param>
        /// <param name="underlined">Выбирает подчеркнутый шрифт.</param>
        public void SelectPrintModes(bool pitch = false, bool emphasized = false, bool doubleHigh = false, bool doubleWide = false, bool underlined = false)
        {
            // Форматтер битовой маски
            var formatter = new BitArray(new[] 
            {
                pitch,          // pitch selection
                false,          // undefined
                false,          // undefined
                emphasized,     // emphasized selection
                doubleHigh,     // double-high characters selection
                doubleWide,     // double-wide characters selection
                false,          // undefined
                underlined      // underlined selection
            });

            // Отформатированная битовая маска
            byte formattedMask = formatter.ToByte();

            ProtocolImplementation.SendCommand(0x1b, 0x21, formattedMask);
        }

        /// <summary>
        /// Устанавливает или отменяет режим печати подчеркнутых знаков.
        /// </summary>
        /// <param name="select">Установить режим печати подчеркиванием \ отменить.</param>
        public void SelectOrCancelUnderlineMode(bool select)
        {
            var formattedState = (byte)(select ? 1 : 0);
            ProtocolImplementation.SendCommand(0x1b, 0x2d, formattedState);
        }

        /// <summary>
        /// Устанавливает или отменяет режим эмфатической печати.
        /// </summary>
        /// <param name="select">Установить режим эмфатической печати \ отменить.</param>
        public void SelectOrCancelEmphasizedMode(bool select)
        {
            var formattedState = (byte)(select ? 1 : 0);
            ProtocolImplementation.SendCommand(0x1b, 0x45, formattedState);
        }

        /// <summary>
        /// Устанавливает или отменяет режим двойного удара.
        /// </summary>
        /// <param name="select">Установить режим двойного удара \ отменить.</param>
        public void SelectOrCancelDoubleStrike(bool select)
        {
            var formattedState = (byte)(select ? 1 : 0);
            ProtocolImplementation.SendCommand(0x1b, 0x47, formattedState);
        }

        /// <summary>
        /// Устанавливает или отменяет курсивный режим печать.
        /// </summary>
        /// <param name="select">Установить курсивный режим печати \ отменить.</param>
        public void SelectOrCancelItalicPrint(bool select)
        {
            var formattedState = (byte)(select ? 1 : 0);
            ProtocolImplementation.SendCommand(0x1b, 0x49, formattedState);
        }

        /// <summary>
        /// Выбирает международный набор символов.
        /// </summary>
        /// <param name="codePage">Международный набор символов.</param>
        public void SelectInternationalCharacterSet(NCR7197CodePage codePage)
        {
            var n = (byte)codePage;
            ProtocolImplementation.SendCommand(0x1b, 0x74, n);
        }

        /// <summary>
        /// Выбирает размер символа.
        /// </summary>
        /// <param name="charWidth">Размер ширины.</param>
        /// <param name="charHeight">Размер высоты.</param>
        public void SelectCharacterSize(NCR7197CharWidth charWidth, NCR7197CharHeight charHeight)
        {
            var widthId = (byte)charWidth;
            var heightId = (byte)charHeight;
            var n = (byte)(widthId + heightId);

            ProtocolImplementation.SendCommand(0x1d, 0x21, n);
        }

        /// <summary>
        /// Выбирает или отменяет режим печати в белом / чёрном цветах (инвертнирование).
        /// </summary>
        /// <param name="select">Разрешить / запретить режим инвертирования.</param>
        public void SelectOrCancelWhiteBlackReversePrintMode(bool select)
        {
            var n = (byte)(select ? 1 : 0);
            ProtocolImplementation.SendCommand(0x1d, 0x42, n);
        }

        /// <summary>
        /// Выбирает режимы с индексом(^) или подстрочным индексом(~).
        /// </summary>
        /// <param name="charSize">Размер символа.</param>
        public void SelectSuperscriptOrSubscriptModes(NCR7197CharSize charSize)
        {
            var n = (byte)charSize;
            ProtocolImplementation.SendCommand(0x1f, 0x05, n);
        }

        /// <summary>
        /// Выбирает тип графики.
        /// </summary>
        /// <param name="imageMode">Режим изображения.</param>
        /// <param name="graphicData">Графические данные.</param>
        public void SelectBitImageMode(NCR7197BitImageMode imageMode, params byte[] graphicData)
        {
            byte bytesPerDataPiece;
            switch (imageMode)
            {
                case NCR7197BitImageMode.SingleDensity8Dot:
                case NCR7197BitImageMode.DoubleDensity8Dot:
                    bytesPerDataPiece = 1;
                    break;

                case NCR7197BitImageMode.SingleDensity24Dot:
                case NCR7197BitImageMode.DoubleDensity24Dot:
                    bytesPerDataPiece = 3;
                    break;

                default:
                    throw new NotSupportedException();
            }

            var nL = (byte)((graphicData.Length / bytesPerDataPiece) % 256);
            var nH = (byte)((graphicData.Length / bytesPerDataPiece) / 256);
            var m = (byte)imageMode;

            ProtocolImplementation.SendCommand(new byte[] { 0x1b, 0x2a, m, nL, nH }.Concat(graphicData).ToArray());
        }

        /// <summary>
        /// Выбирает одиночную плотность графики.
        /// </summary>
        /// <param name="graphicData">Графические данные.</param>
        public void SelectSingleDensityGraphics(params byte[] graphicData)
        {
            var nL = (byte)(graphicData.Length % 256);
            var nH = (byte)(graphicData.Length / 256);

            ProtocolImplementation.SendCommand(new byte[] { 0x1b, 0x4b, nL, nH }.Concat(graphicData).ToArray());
        }

        /// <summary>
        /// Выбирает двойную плотность графики.
        /// </summary>
        /// <param name="graphicData">Графические данные.</param>
        public void SelectDoubleDensityGraphics(params byte[] graphicData)
        {
            var nL = (byte)(graphicData.Length % 256);
            var nH = (byte)(graphicData.Length / 256);

            ProtocolImplementation.SendCommand(new byte[] { 0x1b, 0x59, nL, nH }.Concat(graphicData).ToArray());
        }

        /// <summary>
        /// Передает 1-байтным статус устройства 27,117,0.
        /// </summary>
        public NCR7197PeripheralDeviceStatus TransmitPeripheralDeviceStatus()
        {
            // Запрос статуса 
            BitArray responseStatus = ProtocolImplementation.ExecuteCommand(0x1b, 0x75, 0x00);

            if (responseStatus == null) return null;

            // Проверка корректности полученных данных
            AssertBitMask(responseStatus, null, null, false, false, false, false, false, false);

            var status = new NCR7197PeripheralDeviceStatus
            {
                DrawerOneClosed = responseStatus[0],
                DrawerTwoClosed = responseStatus[1]
            };

            return status;
        }

        /// <summary>
        /// Передает 1-байтным к статусу принтера 27,118
        /// </summary>
        public NCR7197PrinterStatus TransmitPrinterStatus()
        {
            // Запрос статуса
            BitArray responseStatus = ProtocolImplementation.ExecuteCommand(0x1b, 0x76);

            if (responseStatus == null) return null;

            // Проверка корректности полученных данных
            AssertBitMask(responseStatus, null, null, null, null, false, null, null, false);

            var status = new NCR7197PrinterStatus
            {
                PaperLow = responseStatus[0],
                CoverOpened = responseStatus[1],
                PaperOut = responseStatus[2],
                KnifeJammed = responseStatus[3],
                TemperatureInvalidRange = responseStatus[5],
                VoltageInvalidRange = responseStatus[6]
            };

            return status;
        }

        /// <summary>
        /// Передает 4-байтным статус реального времени 
        /// </summary>
        /// <returns>Статус устройства.</returns>
        public NCR7197RealTimeFullStatus RealTimeFullStatusTransmission()
        {
            var statusP = RealTimePrinterStatusTransmission();

            if (statusP == null)
            {
                throw new NCR7197DriverException("Нет связи с устройством");
            }

            var statusRS = RealTimeRS232CBusyStatusTransmission();

            if (statusRS == null)
            {
                throw new NCR7197DriverException("Нет связи с устройством");
            }

            var statusE = RealTimeErrorStatusTransmission();

            if (statusE == null)
            {
                throw new NCR7197DriverException("Нет связи с устройством");
            }

            var statusPp = RealTimePaperStatusTransmission();

            if (statusPp == null)
            {
                throw new NCR7197DriverException("Нет связи с устройством");
            }

            return new NCR7197RealTimeFullStatus(statusP, statusRS, statusE, statusPp);
        }

        /// <summary>
        /// Передает 1-байтным статус реального времени типа 1.
        /// </summary>
        /// <returns>Статус устройства.</returns>
        public NCR7197RealTimePrinterStatus RealTimePrinterStatusTransmission()
        {
            BitArray responseStatus = RealTimeStatusTransmission(NCR7197StatusType.PrinterStatus);

            if (responseStatus == null) return null;

            var status = new NCR7197RealTimePrinterStatus
            {
                DrawersClosed = responseStatus[2],
                BusyAtRS232C = responseStatus[3]
            };

            return status;
        }

        /// <summary>
        /// Передает 1-байтным статус реального времени типа 2.
        /// </summary>
        /// <returns>Статус устройства.</returns>
        public NCR7197RealTimeRS232CBusyStatus RealTimeRS232CBusyStatusTransmission()
        {
            BitArray responseStatus = RealTimeStatusTransmission(NCR7197StatusType.RS232CBusyStatus);

            if (responseStatus == null) return null;

            var status = new NCR7197RealTimeRS232CBusyStatus
            {
                CoverOpen = responseStatus[2],
                FeedButtonPressed = responseStatus[3],
                PaperCondition = responseStatus[5],
                ErrorCondition = responseStatus[6]
            };

            return status;
        }

        /// <summary>
        /// Передает 1-байтным статус реального времени типа 3.
        /// </summary>
        /// <returns>Статус устройства.</returns>
        public NCR7197RealTimeErrorStatus RealTimeErrorStatusTransmission()
        {
            BitArray responseStatus = RealTimeStatusTransmission(NCR7197StatusType.ErrorStatus);

            if (responseStatus == null) return null;

            AssertBitMask(responseStatus, 2, false);

            var status = new NCR7197RealTimeErrorStatus
            {
                KnifeJammed = responseStatus[3],
                UnrecoverableError = responseStatus[5],
                TemperatureOrVoltageInvalidRange = responseStatus[6]
            };

            return status;
        }

        /// <summary>
        /// Передает 1-байтным статус реального времени типа 4.
        /// </summary>
        /// <returns>Статус устройства.</returns>
        public NCR7197RealTimePaperStatus RealTimePaperStatusTransmission()
        {
            BitArray responseStatus = RealTimeStatusTransmission(NCR7197StatusType.PaperStatus);

            if (responseStatus == null) return null;

            var status = new NCR7197RealTimePaperStatus
            {
                PaperLow = responseStatus[2] || responseStatus[3],
                PaperOut = responseStatus[5] || responseStatus[6]
            };

            return status;
        }

        /// <summary>
        /// Передача 1-байтного статуса реального времени
        /// </summary>
        /// <param name="statusType">Тип статуса</param>
        /// <returns></returns>
        protected BitArray RealTimeStatusTransmission(NCR7197StatusType statusType)
        {
            var statusTypeId = (byte)statusType;
            BitArray responseStatus = ProtocolImplementation.ExecuteCommand(0x10, 0x04, statusTypeId);

            if (responseStatus == null) return null;

            AssertBitMask(responseStatus, false, true, null, null, true, null, null, false);
            return responseStatus;
        }

        /// <summary>
        /// Выбирает набор знаков устройства чтения штрих-кодов.
        /// </summary>
        /// <param name="pitch">Режим печати HRI.</param>
        public void SelectPitchForHRICharacters(NCR7197Pitch pitch = NCR7197Pitch.Standard)
        {
            ProtocolImplementation.SendCommand(0x1d, 0x66, (byte)pitch);
        }

        /// <summary>
        /// Устанавливает позицию печати для HRI-знаков.
        /// </summary>
        /// <param name="position">Позиция печати.</param>
        public void SetPrintingPositionForHRICharacters(NCR7197BarcodeHRIPrintingPosition position = NCR7197BarcodeHRIPrintingPosition.None)
        {
            ProtocolImplementation.SendCommand(0x1d, 0x48, (byte)position);
        }

        /// <summary>
        /// Устанавливает ширину горизонтального штрих-кода.
        /// </summary>
        /// <param name="size">Горизонтальный размер.</param>
        public void SetBarcodeWidth(NCR7197BarcodeHorizontalSize size = NCR7197BarcodeHorizontalSize.Size3)
        {
            ProtocolImplementation.SendCommand(0x1d, 0x77, (byte)size);
        }

        /// <summary>
        /// Устанавливает высоту вертикально штрих-кода.
        /// </summary>
        /// <param name="value">Вертикальный размер.</param>
        public void SetBarcodeHeight(byte value = 162)
        {
            ProtocolImplementation.SendCommand(0x1d, 0x68, value);
        }

        /// <summary>
        /// Типы штрих-кода: Стандарт ANSI UPC - A    Стандарт ANSI UPC - E    Стандарт JAN13 (ЕАН)            Стандарт JAN8(ЕАН)       Стандарт CODE39      Стандарт взаиморасположение 2 - в - 5 ITF Стандарт CODABAR NW - 7.     Кодовой последовательность сумки  Штриход  A: A00~A11 (Может операция только хранимые код  K: K00~K05
        /// </summary>
        /// <param name="barcode">Штрих-код.</param>
        /// <param name="type">Штриход - первое.</param>
        /// <remarks>После печати всех кодов, командного слова 29, 107, ПонЧжуньу 0 завершенным, код последнего элемента - 0.</remarks>
        public void PrintBarcodeV1(string barcode, NCR7197BarcodeV1Type type)
        {
            ProtocolImplementation.SendCommand(
                new ByteArrayWriter(DefaultEncoding)
                    .WriteByte(0x1d)
                    .WriteByte(0x6b)
                    .WriteByte((byte)type)
                    .WriteText(barcode)
                    .WriteByte(0x00)
                    .ToArray());
        }

        /// <summary>
        /// Типы штрих-кода: Стандарт ANSI NW - 7.   Стандарт ANSI CODE39.   Стандарт ANSI взаиморасположение 2 - в - 5 ITF   Стандарт ANSI CODABAR   Стандарт Vescerolite Code38  Стандарт Vescerolite Code32
        /// </summary>
        /// <param name="barcode">Штрих-код.</param>
        /// <param name="type">Штриход - второй.</param>
        public void PrintBarcodeV2(string barcode, NCR7197BarcodeV2Type type)
        {
            ProtocolImplementation.SendCommand(
                new ByteArrayWriter(DefaultEncoding)
                    .WriteByte(0x1d)
                    .WriteByte(0x6b)
                    .WriteByte((byte)type)
                    .WriteByte((byte)barcode.Length)
                    .WriteText(barcode)
                    .ToArray());
        }
        
        protected static void AssertBitMask(BitArray source, params bool?[] responseMask)
        {
            for (var i = 0; i < responseMask.Length; i++)
            {
                var mask = responseMask[i];

                if (mask.HasValue)
                {
                    AssertBitMask(source, i, mask.Value);
                }
            }
        }

        protected static void AssertBitMask(BitArray source, int bitIndex, bool bitMask)
        {
            AssertionHelper.AssertThat(source[bitIndex])
                    .IsEqualTo(bitMask)
                    .Return<AssertionException>("NCR7197DeviceDriver: Device response assertion failed - bit {0} should be fixed to {1}".FillWith(bitIndex, bitMask ? "ON" : "OFF"));
        }

        public void Buffer(string source)
        {
            Buffer(DefaultEncoding, source);
        }

        public void Buffer(NCR7197CodePage codePage, string source)
        {
            Buffer(NCR7197CodePageHelper.GetEncodingCodePage(codePage), source);
        }

        public void Buffer(int codePage, string source)
        {
            Buffer(Encoding.GetEncoding(codePage), source);
        }

        protected void Buffer(Encoding encoding, string source)
        {
            ProtocolImplementation.SendCommand(source.GetBytes(encoding));
        }
    }
}
