/*
 * Sends commands to a PRIM88 fiscal register through the PRIM88ProtocolImplementation it is given
 * and decodes the replies. Framed fiscal commands go through SendCommand with the access password
 * and a command number. Their replies pass through ParseResponse, which decodes a five-field
 * header, traces it, throws unless the command result is zero, and only then lets a per-command
 * callback read fields from index 5. Status queries write two raw bytes and decode one returned
 * byte with the same bit parsers used inside the header. ESC/POS and Buffer methods only write
 * bytes. Decoders throw NotSupportedException on an unexpected length or on a fixed bit with the
 * wrong value.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    using com.aldalin.brasalor.Commons.Helpers;
    using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
    using com.aldalin.brasalor.Commons.Logging;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Exposes device commands as methods, each preceded by its command number or name. Fiscal
    /// commands return a ResponseResult or a subtype of it. Status queries return decoded flag
    /// objects. Printing methods return nothing.
    /// </summary>
    public class PRIM88DeviceDriver : ASCII, IDisposable
    {
        /// <summary>
        /// Carries every write and read. It is set once in the constructor and disposed by Dispose,
        /// so this driver owns it. Any other code holding the same object finds it disposed once
        /// the driver is disposed.
        /// </summary>
        protected PRIM88ProtocolImplementation ProtocolImplementation { get; private set; }
        /// <summary>
        /// Passed as the first argument of every SendCommand call. Status queries, ESC/POS writes
        /// and Buffer send their bytes without it.
        /// </summary>
        protected string EquipmentAccessPassword { get; private set; }
        /// <summary>
        /// Used by Buffer(string). The protected setter lets a derived driver replace the encoding
        /// after construction.
        /// </summary>
        protected Encoding DefaultEncoding { get; set; }

        /// <summary>
        /// Neither argument is checked for null. A null protocol object fails only at the first
        /// command, and Dispose skips it.
        /// </summary>
        public PRIM88DeviceDriver(
            PRIM88ProtocolImplementation protocolImplementation,
            string equipmentAccessPassword)
        {
            this.ProtocolImplementation = protocolImplementation;
            this.EquipmentAccessPassword = equipmentAccessPassword;
            this.DefaultEncoding = new PRIM88Encoding();
        }

        // Служебные команды

        // 112 Установка режима принтера
        public ResponseResult Установка_режима_принтера()
        {
            // Sends only the password and the code 112. A non-zero command result in the reply
            // makes ParseResponse throw CommandNotExecutedException.
            return this.ParseResponse<ResponseResult>(
                this.ProtocolImplementation.SendCommand(this.EquipmentAccessPassword, 112));
        }

        // 113 Выход из режима принтера
        public ResponseResult Выход_из_режима_принтера()
        {
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x1B }); // сбрасываем буфер принтера 

            // This path reads whatever reply follows the raw write, without going through
            // SendCommand. The protocol object's own ParseResponse splits that reply into fields
            // before the common header decoding, so the reply must have the same field layout as a
            // framed command's reply.
            return this.ParseResponse<ResponseResult>(
                this.ProtocolImplementation.ParseResponse(
                    this.ProtocolImplementation.ReadResponse()));
        }

        // 1 Начало сеанса
        public ResponseResult Начало_сеанса()
        {
            // DateTime.Now is read once so the date and time fields come from the same instant.
            // Two separate reads could fall on either side of midnight and send a date that does
            // not match the time. The host's local time is sent, not UTC.
            var now = DateTime.Now;

            return this.ParseResponse<ResponseResult>(
                this.ProtocolImplementation.SendCommand(
                    this.EquipmentAccessPassword,
                    1,
                    PRIM88DataHelper.PrepareDField(now),
                    PRIM88DataHelper.PrepareTField(now)));
        }

        // 148 Настройка ККТ
        public ResponseResult Настройка_ККТ(
            PRIM88BauldRate baudRate = PRIM88BauldRate.BR9600,
            bool работа_по_5_и_проводной_линии = true,
            bool дата_и_время_передаются_в_команде = true,
            bool короткие_ответы = false)
        {
            // Fields go in this order: the baud rate as an S field, then five H fields. The third
            // and fourth H fields are fixed values sent on every call. The baud rate goes out as
            // the enum's underlying integer, so the number a member holds is what the device
            // receives.
            return this.ParseResponse<ResponseResult>(
                this.ProtocolImplementation.SendCommand(
                    this.EquipmentAccessPassword,
                    148,
                    PrepareSField(baudRate),
                    PRIM88DataHelper.PrepareHField(работа_по_5_и_проводной_линии),
                    PRIM88DataHelper.PrepareHField(0),
                    PRIM88DataHelper.PrepareHField(32),
                    PRIM88DataHelper.PrepareHField(дата_и_время_передаются_в_команде),
                    PRIM88DataHelper.PrepareHField(короткие_ответы)
                    )
               );
        }

        // 149 Получение данных настройки ККТ
        public KKTSettings Получение_данных_настройки_ККТ()
        {
            return this.ParseResponse<KKTSettings>(
                this.ProtocolImplementation.SendCommand(
                    this.EquipmentAccessPassword,
                    149),
                (responseFields, x) =>
                {
                    // Fields 0 to 4 are the common header that ParseResponse has already decoded,
                    // so command data starts at index 5. A shorter reply throws
                    // IndexOutOfRangeException here, after the command result has been accepted.
                    x.Номер_версии = PRIM88DataHelper.ParseSField(responseFields[5]);
                    // The speed comes back as a string, and ParsePRIM88BauldRate turns it back
                    // into the enum. This mirrors PrepareSField, which command 148 uses to send
                    // it.
                    x.Cкорость = ParsePRIM88BauldRate(PRIM88DataHelper.ParseSField(responseFields[6]));
                    // ParseBool accepts only a one-byte field holding 0x00 or 0x01, so any other
                    // value in these flags rejects the whole reply.
                    x.Работа_по_5_и_проводной_линии = ParseBool(PRIM88DataHelper.ParseHField(responseFields[7]));
                    x.Зарезервировано_F8 = PRIM88DataHelper.ParseHField(responseFields[8]);
                    x.Зарезервировано_F9 = PRIM88DataHelper.ParseSField(responseFields[9]);
                    x.Дата_и_время_передаются_в_команде = ParseBool(PRIM88DataHelper.ParseHField(responseFields[10]));
                    x.Короткие_ответы = ParseBool(PRIM88DataHelper.ParseHField(responseFields[11]));

                    // The reserved fields are checked after every other field has been assigned.
                    // F8 must be a single 0x00 byte and F9 a single space. Anything else throws
                    // NotSupportedException, and no settings object reaches the caller.
                    if (x.Зарезервировано_F8.Length != 1)
                        throw new NotSupportedException();

                    if (x.Зарезервировано_F8[0] != 0x00)
                        throw new NotSupportedException();

                    if (x.Зарезервировано_F9 != " ")
                        throw new NotSupportedException();
                });
        }

        // Управление ККТ

        // 5 Открыть денежный ящик
        public void Открыть_денежный_ящик()
        {
            // Writes one raw byte with no framing or password, and reads no reply. Whether the
            // drawer opened can only be seen in a later status query, where the drawer signal is
            // bit 2 of the peripheral status byte.
            this.ProtocolImplementation.Write(new byte[] { 0x05 });
        }

        // 68 Программирование параметров открытия денежного ящика
        public ResponseResult Программирование_параметров_открытия_денежного_ящика(
            byte время_открывающего_импульса,
            byte время_закрывающего_импульса)
        {
            // The two pulse times are each sent as one-byte H fields, followed by an H field of
            // two zero bytes.
            return this.ParseResponse<ResponseResult>(
                this.ProtocolImplementation.SendCommand(
                    this.EquipmentAccessPassword,
                    68,
                    PRIM88DataHelper.PrepareHField(время_открывающего_импульса),
                    PRIM88DataHelper.PrepareHField(время_закрывающего_импульса),
                    PRIM88DataHelper.PrepareHField(new byte[] { 0x00, 0x00 }))
               );
        }

        // 69 Чтение параметров открытия денежного ящика
        public CashDrawerParameters Чтение_параметров_открытия_денежного_ящика()
        {
            return this.ParseResponse<CashDrawerParameters>(
                this.ProtocolImplementation.SendCommand(
                    this.EquipmentAccessPassword,
                    69),
                (responseFields, x) =>
                {
                    // Each pulse time must decode to exactly one byte or ParseByte throws. The
                    // reserved F7 bytes are stored as received, with no check, unlike the reserved
                    // fields of command 149.
                    x.Время_открывающего_импульса = ParseByte(PRIM88DataHelper.ParseHField(responseFields[5]));
                    x.Время_закрывающего_импульса = ParseByte(PRIM88DataHelper.ParseHField(responseFields[6]));
                    x.Зарезервировано_F7 = PRIM88DataHelper.ParseHField(responseFields[7]);
                });
        }

        // 76 Программирование параметров документов
        public ResponseResult Программирование_параметров_документов(
            DocumentParameters_1 параметр_1,
            DocumentParameters_2 параметр_2,
            UInt16 межстрочный_интервал)
        {
            // The private PrepareHField overloads pack each flag set into 16 bits. The line
            // spacing goes through the helper's UInt16 overload.
            return this.ParseResponse<ResponseResult>(
                this.ProtocolImplementation.SendCommand(
                    this.EquipmentAccessPassword,
                    76,
                    PrepareHField(параметр_1),
                    PrepareHField(параметр_2),
                    PRIM88DataHelper.PrepareHField(межстрочный_интервал))
               );
        }

        // 77 Чтение параметров документов
        public DocumentSettings Чтение_параметров_документа()
        {
            return this.ParseResponse<DocumentSettings>(
                this.ProtocolImplementation.SendCommand(
                    this.EquipmentAccessPassword,
                    77),
                (responseFields, x) =>
                {
                    // Each parameter field must be exactly two bytes. The flag mapping is the same
                    // index-to-name layout that PrepareHField uses for command 76, so settings
                    // read here can be sent back with command 76.
                    x.Параметр_1 = ParseDocumentParameters_1(PRIM88DataHelper.ParseHField(responseFields[5]));
                    x.Параметр_2 = ParseDocumentParameters_2(PRIM88DataHelper.ParseHField(responseFields[6]));
                    // The spacing is converted by the ToUInt16 extension, with no length check in
                    // this method.
                    x.Межстрочный_интервал = PRIM88DataHelper.ParseHField(responseFields[7]).ToUInt16();
                });
        }

        // Управление ФДС

        // 2 Открытие смены
        public ResponseResult Открытие_смены()
        {
            // Sends the host's current date and time with the request to open the shift. As in
            // Начало_сеанса, a single DateTime.Now read feeds both fields.
            var now = DateTime.Now;

            return this.ParseResponse<ResponseResult>(
                this.ProtocolImplementation.SendCommand(
                    this.EquipmentAccessPassword,
                    2,
                    PRIM88DataHelper.PrepareDField(now),
                    PRIM88DataHelper.PrepareTField(now)));
        }

        // 49 Печать Отчета закрытия смены
        public ResponseResult Печать_Отчета_закрытия_смены()
        {
            // Closing the shift also sends the host's date and time. Any non-zero command result
            // in the reply surfaces as CommandNotExecutedException from ParseResponse.
            var now = DateTime.Now;

            return this.ParseResponse<ResponseResult>(
                this.ProtocolImplementation.SendCommand(
                    this.EquipmentAccessPassword,
                    49,
                    PRIM88DataHelper.PrepareDField(now),
                    PRIM88DataHelper.PrepareTField(now)));
        }

        // Служебные методы

        private string PrepareHField(DocumentParameters_1 source)
        {
            // Flag i goes to bit index i of a 16-bit array, and the ToBytes extension turns the
            // array into the H field payload. The index-to-flag mapping matches
            // ParseDocumentParameters_1. Reserved bits are sent exactly as stored in the object,
            // not forced to zero.
            var flags = new BitArray(16);
            flags[0] = source.Не_печатать_окончание_документа;
            flags[1] = source.Не_вставлять_пустую_строку_между_приходами;
            flags[2] = source.Не_печатать_нулевые_счетчики_в_отчетах;
            flags[3] = source.Заразервировано_BIT3;
            flags[4] = source.Печатать_заголовок_перед_документом;
            flags[5] = source.Не_печатать_информацию_о_ресурсах;
            flags[6] = source.Не_печатать_единичное_количество;
            flags[7] = source.Не_требуется_команда_Начало_сеанса;
            flags[8] = source.Зарезервировано_BIT8;
            flags[9] = source.Зарезервировано_BIT9;
            flags[10] = source.Зарезервировано_BIT10;
            flags[11] = source.Зарезервировано_BIT11;
            flags[12] = source.Зарезервировано_BIT12;
            flags[13] = source.Зарезервировано_BIT13;
            flags[14] = source.Зарезервировано_BIT14;
            flags[15] = source.Зарезервировано_BIT15;
            return PRIM88DataHelper.PrepareHField(flags.ToBytes());
        }

        private string PrepareHField(DocumentParameters_2 source)
        {
            // Uses the same scheme for the second parameter word. Indexes agree with
            // ParseDocumentParameters_2, and the reserved bit 3 is passed through unchanged.
            var flags = new BitArray(16);
            flags[0] = source.Автоматическая_инкассация_при_закрытии_смены;
            flags[1] = source.Печать_графического_заголовка;
            flags[2] = source.СКИДКА_НАЦЕНКА_по_прейскурантной_цене;
            flags[3] = source.Зарезервировано_BIT3;
            flags[4] = source.Не_печатать_РУБ_в_чеках_и_отчетах;
            flags[5] = source.Не_резать_чековую_ленту;
            flags[6] = source.Печатать_дополнительную_строку_для_СКИДКИ_НАЦЕНКИ;
            flags[7] = source.Печатать_заголовок_для_универсального_фискального_документа;
            flags[8] = source.Печатать_отчет_по_отделам_в_отчетах_HB;
            flags[9] = source.Узкий_чек;
            flags[10] = source.Печатать_отчет_по_отделам_в_отчетах_LB;
            flags[11] = source.Печатать_отчет_открытия_смены;
            flags[12] = source.Разделять_параметры_на_контрольной_ленте_переводом_строки;
            flags[13] = source.Печатать_количество_операций_в_отчете;
            flags[14] = source.Ожидание_стартового_символа;
            flags[15] = source.Печать_налога_в_позиции_кассового_чека;
            return PRIM88DataHelper.PrepareHField(flags.ToBytes());
        }

        private string PrepareSField(PRIM88BauldRate source)
        {
            // Writes the underlying integer in invariant decimal, for example 12 becomes "12".
            // Invariant culture keeps the digits free of any locale formatting.
            return ((int)source).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Shared decoder for every framed reply. Field 0 is the message code, 1 the permanent
        /// status, 2 the current status, 3 the command result and 4 the printing device status.
        /// ParseHField turns each field into bytes first. The header is traced before the result is
        /// checked, so failed commands still appear in the trace. The optional callback runs only
        /// after AssertCommandResult passes, so it can assume the command succeeded.
        /// </summary>
        private T ParseResponse<T>(
            string[] responseFields,
            Action<string[], T> additionalParsingAction = null)
            where T : ResponseResult, new()
        {
            // The new() constraint lets each caller choose its result subtype, while the header is
            // always written into the ResponseResult part.
            var result = new T();
            result.Код_сообщения = ParseByte(PRIM88DataHelper.ParseHField(responseFields[0]));
            result.Постоянный_статус_ККТ = ParsePermanentKKTStatus(PRIM88DataHelper.ParseHField(responseFields[1]));
            result.Текущий_статус_ККТ = ParseCurrentKKTStatus(PRIM88DataHelper.ParseHField(responseFields[2]));
            result.Результат_выполнения_команды = ParseCommandResult(PRIM88DataHelper.ParseHField(responseFields[3]));
            // Field 4 must hold exactly five bytes. Each byte is checked against the same
            // fixed-bit rules as the single-byte status queries. An unexpected bit therefore
            // throws NotSupportedException before the command result is examined.
            result.Состояние_печатающего_устройства = ParsePrintingDeviceStatus(PRIM88DataHelper.ParseHField(responseFields[4]));

            Log.Trace("Выполнение команды '{0}' завершено", TO_STRING(result.Код_сообщения));
            Log.Trace("Постоянный_статус_ККТ:\r\n{0}", TO_STRING(result.Постоянный_статус_ККТ));
            Log.Trace("Текущий_статус_ККТ:\r\n{0}", TO_STRING(result.Текущий_статус_ККТ));
            Log.Trace("Результат_выполнения_команды:\r\n{0}", TO_STRING(result.Результат_выполнения_команды));
            Log.Trace("Состояние_печатающего_устройства:\r\n{0}", TO_STRING(result.Состояние_печатающего_устройства));

            // Throws CommandNotExecutedException carrying the decoded result unless the result
            // equals one whose two bytes are both zero. The callback below is then skipped.
            this.AssertCommandResult(result.Результат_выполнения_команды);

            if (additionalParsingAction != null)
            {
                // The callback receives the raw field array along with the result object, so it
                // can parse fields by index and assign them.
                additionalParsingAction(responseFields, result);
            }

            return result;
        }

        /// <summary>
        /// Builds trace text with one line per flag, each ending in CRLF. Most flags print as да or
        /// нет, but the drawer signal prints as 1 or 0. ErrorStatus lines get a double asterisk so
        /// they appear under the Ошибка line. The AdditionalStatus part is not written.
        /// </summary>
        private string TO_STRING(PrintingDeviceStatus source)
        {
            var result = string.Empty;
            result += string.Format("* Сигнал_с_денежного_ящика: '{0}'\r\n", source.PeripheralDeviceStatus.Сигнал_с_денежного_ящика ? "1" : "0");
            result += string.Format("* Связь_с_печатающим_устройством_установлена: '{0}'\r\n", source.PeripheralDeviceStatus.Связь_с_печатающим_устройством_установлена ? "да" : "нет");
            result += string.Format("* Крышка_ККТ_открыта: '{0}'\r\n", source.PrinterStatus.Крышка_ККТ_открыта ? "да" : "нет");
            result += string.Format("* Осуществляется_движение_бумаги_с_панели_управления: '{0}'\r\n", source.PrinterStatus.Осуществляется_движение_бумаги_с_панели_управления ? "да" : "нет");
            result += string.Format("* Чековая_лента_близка_к_концу: '{0}'\r\n", source.PaperStatus.Чековая_лента_близка_к_концу ? "да" : "нет");
            result += string.Format("* Чековая_лента_закончилась: '{0}'\r\n", source.PaperStatus.Чековая_лента_закончилась ? "да" : "нет");
            result += string.Format("* Печать_остановлена_из_за_конца_бумаги: '{0}'\r\n", source.PrinterStatus.Печать_остановлена_из_за_конца_бумаги ? "да" : "нет");
            result += string.Format("* Ошибка: '{0}'\r\n", source.PrinterStatus.Ошибка ? "да" : "нет");
            result += string.Format("** Механическое_повреждение: '{0}'\r\n", source.ErrorStatus.Механическое_повреждение ? "да" : "нет");
            result += string.Format("** ErrorStatus.Повреждение_ножа: '{0}'\r\n", source.ErrorStatus.Повреждение_ножа ? "да" : "нет");
            result += string.Format("** ErrorStatus.Невосстановимая_ошибка: '{0}'\r\n", source.ErrorStatus.Невосстановимая_ошибка ? "да" : "нет");
            result += string.Format("** ErrorStatus.Температура_печатающей_головки_в_норме: '{0}'\r\n", source.ErrorStatus.Температура_печатающей_головки_в_норме ? "да" : "нет");
            return result;
        }

        /// <summary>
        /// Formatting is delegated to CommandResult.Enterpritate, so the trace shows whatever text
        /// that type produces for the error code pair.
        /// </summary>
        private string TO_STRING(CommandResult source)
        {
            return source.Enterpritate();
        }

        /// <summary>
        /// The document state is written with its enum formatting, and the other flags as да or
        /// нет. Values are shown after the parser's inversions, so Сеанс_закрыт reads да when bit 8
        /// is clear.
        /// </summary>
        private string TO_STRING(CurrentKKTStatus source)
        {
            var result = string.Empty;
            result += string.Format("* Cостояние_фискального_документа: '{0}'\r\n", source.Cостояние_фискального_документа);
            result += string.Format("* Необходимо_закрыть_смену: '{0}'\r\n", source.Необходимо_закрыть_смену ? "да" : "нет");
            result += string.Format("* Предыдущая_команда_распознана: '{0}'\r\n", source.Предыдущая_команда_распознана ? "да" : "нет");
            result += string.Format("* Предыдущая_команда_выполнена: '{0}'\r\n", source.Предыдущая_команда_выполнена ? "да" : "нет");
            result += string.Format("* Сеанс_закрыт: '{0}'\r\n", source.Сеанс_закрыт ? "да" : "нет");
            result += string.Format("* ККТ_находится_в_технологическом_режиме: '{0}'\r\n", source.ККТ_находится_в_технологическом_режиме ? "да" : "нет");
            result += string.Format("* Буфер_документа_близок_к_концу: '{0}'\r\n", source.Буфер_документа_близок_к_концу ? "да" : "нет");
            result += string.Format("* Смена_закрыта: '{0}'\r\n", source.Смена_закрыта ? "да" : "нет");
            result += string.Format("* УПД_подключено_к_ККТ: '{0}'\r\n", source.УПД_подключено_к_ККТ ? "да" : "нет");
            result += string.Format("* УПД_работает: '{0}'\r\n", source.УПД_работает ? "да" : "нет");
            result += string.Format("* РПКУ_близка_к_заполнению: '{0}'\r\n", source.РПКУ_близка_к_заполнению ? "да" : "нет");
            result += string.Format("* РПКУ_переполнена: '{0}'\r\n", source.РПКУ_переполнена ? "да" : "нет");
            return result;
        }

        /// <summary>
        /// Trace text for the one-byte permanent status, one да or нет line per flag, in bit order
        /// 0 to 7.
        /// </summary>
        private string TO_STRING(PermanentKKTStatus source)
        {
            var result = string.Empty;
            result += string.Format("* Аппаратная_ошибка: '{0}'\r\n", source.Аппаратная_ошибка ? "да" : "нет");
            result += string.Format("* Контрольная_память_в_норме: '{0}'\r\n", source.Контрольная_память_в_норме ? "да" : "нет");
            result += string.Format("* Фискальный_накопитель_в_норме: '{0}'\r\n", source.Фискальный_накопитель_в_норме ? "да" : "нет");
            result += string.Format("* ККТ_зарегистрирована: '{0}'\r\n", source.ККТ_зарегистрирована ? "да" : "нет");
            result += string.Format("* Фискальный_накопитель_близок_к_концу: '{0}'\r\n", source.Фискальный_накопитель_близок_к_концу ? "да" : "нет");
            result += string.Format("* Фискальный_накопитель_исчерпан: '{0}'\r\n", source.Фискальный_накопитель_исчерпан ? "да" : "нет");
            result += string.Format("* Количество_перерегистраций_исчерпано: '{0}'\r\n", source.Количество_перерегистраций_исчерпано ? "да" : "нет");
            result += string.Format("* ККТ_присвоен_заводской_номер: '{0}'\r\n", source.ККТ_присвоен_заводской_номер ? "да" : "нет");
            return result;
        }

        private string TO_STRING(byte source)
        {
            // Formats the byte as two uppercase hex digits, so a message code of 5 is logged as
            // "05" and 175 as "AF".
            return source.ToString("X2");
        }

        private PrintingDeviceStatus ParsePrintingDeviceStatus(byte[] sourceBytes)
        {
            // The five bytes come in the same order that status queries 49 to 53 read them one at
            // a time. Each byte goes to the matching single-byte parser.
            if (sourceBytes.Length != 5)
                throw new NotSupportedException();

            var result = new PrintingDeviceStatus();
            result.PeripheralDeviceStatus = ParsePeripheralDeviceStatus(sourceBytes[0]);
            result.PrinterStatus = ParsePrinterStatus(sourceBytes[1]);
            result.ErrorStatus = ParseErrorStatus(sourceBytes[2]);
            result.PaperStatus = ParsePaperStatus(sourceBytes[3]);
            result.AdditionalStatus = ParseAdditionalStatus(sourceBytes[4]);
            return result;
        }

        private AdditionalStatus ParseAdditionalStatus(byte sourceByte)
        {
            // BitArray index 0 is the lowest bit of the byte. The byte passes only when bits 1, 2
            // and 4 are set and bits 0, 3, 5, 6 and 7 are clear. That leaves 0x16 (2 + 4 + 16) as
            // the single accepted value; anything else throws NotSupportedException.
            var flags = new BitArray(new byte[] { sourceByte });
            var result = new AdditionalStatus
            {
                Не_используется_BIT0 = flags[0],
                Не_используется_BIT1 = flags[1],
                Не_используется_BIT2 = flags[2],
                Не_используется_BIT3 = flags[3],
                Не_используется_BIT4 = flags[4],
                Не_используется_BIT5 = flags[5],
                Не_используется_BIT6 = flags[6],
                Не_используется_BIT7 = flags[7]
            };

            if (result.Не_используется_BIT0)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT1)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT2)
                throw new NotSupportedException();

            if (result.Не_используется_BIT3)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT4)
                throw new NotSupportedException();

            if (result.Не_используется_BIT5)
                throw new NotSupportedException();

            if (result.Не_используется_BIT6)
                throw new NotSupportedException();

            if (result.Не_используется_BIT7)
                throw new NotSupportedException();

            return result;
        }

        private PaperStatus ParsePaperStatus(byte sourceByte)
        {
            // Bits 0 and 7 must be clear and bits 1 and 4 set. Bit 2 must equal bit 3 and bit 5
            // must equal bit 6, so each paper condition arrives as two matching bits. 0x12 has
            // neither paper flag set. 0x1E adds bits 2 and 3 (near end), 0x72 adds bits 5 and 6
            // (ended), and 0x7E has both.
            var flags = new BitArray(new byte[] { sourceByte });
            var result = new PaperStatus
            {
                Не_используется_BIT0 = flags[0],
                Не_используется_BIT1 = flags[1],
                Не_используется_BIT2 = flags[2],
                Чековая_лента_близка_к_концу = flags[3],
                Не_используется_BIT4 = flags[4],
                Не_используется_BIT5 = flags[5],
                Чековая_лента_закончилась = flags[6],
                Не_используется_BIT7 = flags[7]
            };

            if (result.Не_используется_BIT0)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT1)
                throw new NotSupportedException();

            if (result.Не_используется_BIT2 != result.Чековая_лента_близка_к_концу)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT4)
                throw new NotSupportedException();

            if (result.Не_используется_BIT5 != result.Чековая_лента_закончилась)
                throw new NotSupportedException();

            if (result.Не_используется_BIT7)
                throw new NotSupportedException();

            return result;
        }

        private ErrorStatus ParseErrorStatus(byte sourceByte)
        {
            // Uses the same fixed frame as the other single-byte statuses: bits 1 and 4 set, bits
            // 0 and 7 clear. Bit 6 is inverted, so 0x12 decodes to no damage, no cutter or
            // unrecoverable error, and head temperature normal. 0x52 reports the temperature as
            // not normal.
            var flags = new BitArray(new byte[] { sourceByte });
            var result = new ErrorStatus
            {
                Не_используется_BIT0 = flags[0],
                Не_используется_BIT1 = flags[1],
                Механическое_повреждение = flags[2],
                Повреждение_ножа = flags[3],
                Не_используется_BIT4 = flags[4],
                Невосстановимая_ошибка = flags[5],
                Температура_печатающей_головки_в_норме = !flags[6],
                Не_используется_BIT7 = flags[7]
            };

            if (result.Не_используется_BIT0)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT1)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT4)
                throw new NotSupportedException();

            if (result.Не_используется_BIT7)
                throw new NotSupportedException();

            return result;
        }

        private PrinterStatus ParsePrinterStatus(byte sourceByte)
        {
            // Bits 2, 3, 5 and 6 map directly to flags inside the fixed frame. For example, 0x16
            // (0x12 plus bit 2) decodes to cover open and no other condition.
            var flags = new BitArray(new byte[] { sourceByte });
            var result = new PrinterStatus
            {
                Не_используется_BIT0 = flags[0],
                Не_используется_BIT1 = flags[1],
                Крышка_ККТ_открыта = flags[2],
                Осуществляется_движение_бумаги_с_панели_управления = flags[3],
                Не_используется_BIT4 = flags[4],
                Печать_остановлена_из_за_конца_бумаги = flags[5],
                Ошибка = flags[6],
                Не_используется_BIT7 = flags[7]
            };

            if (result.Не_используется_BIT0)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT1)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT4)
                throw new NotSupportedException();

            if (result.Не_используется_BIT7)
                throw new NotSupportedException();

            return result;
        }

        private PeripheralDeviceStatus ParsePeripheralDeviceStatus(byte sourceByte)
        {
            // Bit 3 is inverted. 0x12 means no drawer signal and the printer link established,
            // while 0x1A (bit 3 added) reports the link as not established. Bits 5 and 6 are
            // stored but not checked.
            var flags = new BitArray(new byte[] { sourceByte });
            var result = new PeripheralDeviceStatus
            {
                Не_используется_BIT0 = flags[0],
                Не_используется_BIT1 = flags[1],
                Сигнал_с_денежного_ящика = flags[2],
                Связь_с_печатающим_устройством_установлена = !flags[3],
                Не_используется_BIT4 = flags[4],
                Не_используется_BIT5 = flags[5],
                Не_используется_BIT6 = flags[6],
                Не_используется_BIT7 = flags[7],
            };

            if (result.Не_используется_BIT0)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT1)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT4)
                throw new NotSupportedException();

            if (result.Не_используется_BIT7)
                throw new NotSupportedException();

            return result;
        }

        private CommandExecutionStatus ParseCommandExecutionState(byte sourceByte)
        {
            // Bit 6 is inverted into Работа_в_режиме_принтера. So 0x12 decodes to printer mode on,
            // command neither recognised nor running, and the device state flag false. 0x52 turns
            // printer mode off.
            var flags = new BitArray(new byte[] { sourceByte });
            var result = new CommandExecutionStatus
            {
                Не_используется_BIT0 = flags[0],
                Не_используется_BIT1 = flags[1],
                Команда_распознана = flags[2],
                Команда_выполняется = flags[3],
                Не_используется_BIT4 = flags[4],
                Состояние_печатающего_устройства_OK = flags[5],
                Работа_в_режиме_принтера = !flags[6],
                Не_используется_BIT7 = flags[7],
            };

            if (result.Не_используется_BIT0)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT1)
                throw new NotSupportedException();

            if (!result.Не_используется_BIT4)
                throw new NotSupportedException();

            if (result.Не_используется_BIT7)
                throw new NotSupportedException();

            return result;
        }

        private void AssertCommandResult(CommandResult commandResult)
        {
            // Success means both the error code and its addition are 0x00, compared through
            // CommandResult.Equals. A non-zero addition alone is enough to throw.
            var success = new CommandResult
            {
                Код_ошибки = 0x00,
                Дополнение_к_коду_ошибки = 0x00
            };
            if (!commandResult.Equals(success))
            {
                throw new CommandNotExecutedException(commandResult);
            }
        }

        private CommandResult ParseCommandResult(byte[] sourceBytes)
        {
            // The field must be exactly two bytes: the error code first, then its addition.
            if (sourceBytes.Length != 2)
                throw new NotSupportedException();

            return new CommandResult
            {
                Код_ошибки = sourceBytes[0],
                Дополнение_к_коду_ошибки = sourceBytes[1]
            };
        }

        private CurrentKKTStatus ParseCurrentKKTStatus(byte[] sourceBytes)
        {
            if (sourceBytes.Length != 2)
                throw new NotSupportedException();

            // Two bytes give 16 flags: bits 0 to 7 come from the first byte and bits 8 to 15 from
            // the second. Bits 5, 6, 8 and 11 are inverted. So bytes 0x00 0x00 decode to document
            // state 0, previous command recognised and executed, session closed and shift closed.
            var flags = new BitArray(sourceBytes);
            var result = new CurrentKKTStatus();
            // The three lowest bits are passed in order as bit0, bit1 and bit2.
            result.Cостояние_фискального_документа = ParsePRIM88DocumentState(flags[0], flags[1], flags[2]);
            result.Зарезервировано_BIT3 = flags[3];
            result.Необходимо_закрыть_смену = flags[4];
            result.Предыдущая_команда_распознана = !flags[5];
            result.Предыдущая_команда_выполнена = !flags[6];
            result.Зарезервировано_BIT7 = flags[7];
            result.Сеанс_закрыт = !flags[8];
            result.ККТ_находится_в_технологическом_режиме = flags[9];
            result.Буфер_документа_близок_к_концу = flags[10];
            result.Смена_закрыта = !flags[11];
            result.УПД_подключено_к_ККТ = flags[12];
            result.УПД_работает = flags[13];
            result.РПКУ_близка_к_заполнению = flags[14];
            result.РПКУ_переполнена = flags[15];

            // The reserved bits 3 and 7 are checked only after every flag is assigned. Either one
            // set throws and discards the whole status.
            if (result.Зарезервировано_BIT3)
                throw new NotSupportedException();

            if (result.Зарезервировано_BIT7)
                throw new NotSupportedException();

            return result;
        }

        private PRIM88BauldRate ParsePRIM88BauldRate(string source)
        {
            // Enum.Parse accepts a member name in any case, or a numeric string. A numeric string
            // is cast even if no member has that value. An empty or unparsable string throws
            // ArgumentException.
            return (PRIM88BauldRate)Enum.Parse(typeof(PRIM88BauldRate), source, true);
        }

        private PRIM88DocumentState ParsePRIM88DocumentState(
            bool bit0,
            bool bit1,
            bool bit2)
        {
            // The ToBytes extension packs the three flags, and Single requires exactly one
            // resulting byte or throws InvalidOperationException. The byte is cast to the enum
            // without checking that it names a defined member.
            return (PRIM88DocumentState)new bool[] { bit0, bit1, bit2 }
                .ToBytes()
                .Single();
        }

        private PermanentKKTStatus ParsePermanentKKTStatus(byte[] sourceBytes)
        {
            if (sourceBytes.Length != 1)
                throw new NotSupportedException();

            // One byte, with no reserved-bit checks. Bits 1 and 2 are inverted, so 0x09 (bits 0
            // and 3) decodes to hardware error, registered, control memory normal and fiscal
            // storage normal.
            var flags = new BitArray(sourceBytes);
            var result = new PermanentKKTStatus();
            result.Аппаратная_ошибка = flags[0];
            result.Контрольная_память_в_норме = !flags[1];
            result.Фискальный_накопитель_в_норме = !flags[2];
            result.ККТ_зарегистрирована = flags[3];
            result.Фискальный_накопитель_близок_к_концу = flags[4];
            result.Фискальный_накопитель_исчерпан = flags[5];
            result.Количество_перерегистраций_исчерпано = flags[6];
            result.ККТ_присвоен_заводской_номер = flags[7];
            return result;
        }

        private DocumentParameters_1 ParseDocumentParameters_1(byte[] sourceBytes)
        {
            if (sourceBytes.Length != 2)
                throw new NotSupportedException();

            // Flag i is bit i, with bits 8 to 15 taken from the second byte. Reserved flags are
            // copied as received, not checked.
            var flags = new BitArray(sourceBytes);
            return new DocumentParameters_1
            {
                Не_печатать_окончание_документа = flags[0],
                Не_вставлять_пустую_строку_между_приходами = flags[1],
                Не_печатать_нулевые_счетчики_в_отчетах = flags[2],
                Заразервировано_BIT3 = flags[3],
                Печатать_заголовок_перед_документом = flags[4],
                Не_печатать_информацию_о_ресурсах = flags[5],
                Не_печатать_единичное_количество = flags[6],
                Не_требуется_команда_Начало_сеанса = flags[7],
                Зарезервировано_BIT8 = flags[8],
                Зарезервировано_BIT9 = flags[9],
                Зарезервировано_BIT10 = flags[10],
                Зарезервировано_BIT11 = flags[11],
                Зарезервировано_BIT12 = flags[12],
                Зарезервировано_BIT13 = flags[13],
                Зарезервировано_BIT14 = flags[14],
                Зарезервировано_BIT15 = flags[15]
            };
        }

        private DocumentParameters_2 ParseDocumentParameters_2(byte[] sourceBytes)
        {
            if (sourceBytes.Length != 2)
                throw new NotSupportedException();

            // Same two-byte layout as the first parameter word. Every bit is mapped, and reserved
            // bit 3 is copied without a check.
            var flags = new BitArray(sourceBytes);
            return new DocumentParameters_2
            {
                Автоматическая_инкассация_при_закрытии_смены = flags[0],
                Печать_графического_заголовка = flags[1],
                СКИДКА_НАЦЕНКА_по_прейскурантной_цене = flags[2],
                Зарезервировано_BIT3 = flags[3],
                Не_печатать_РУБ_в_чеках_и_отчетах = flags[4],
                Не_резать_чековую_ленту = flags[5],
                Печатать_дополнительную_строку_для_СКИДКИ_НАЦЕНКИ = flags[6],
                Печатать_заголовок_для_универсального_фискального_документа = flags[7],
                Печатать_отчет_по_отделам_в_отчетах_HB = flags[8],
                Узкий_чек = flags[9],
                Печатать_отчет_по_отделам_в_отчетах_LB = flags[10],
                Печатать_отчет_открытия_смены = flags[11],
                Разделять_параметры_на_контрольной_ленте_переводом_строки = flags[12],
                Печатать_количество_операций_в_отчете = flags[13],
                Ожидание_стартового_символа = flags[14],
                Печать_налога_в_позиции_кассового_чека = flags[15]
            };
        }

        private byte ParseByte(byte[] sourceBytes)
        {
            // Used for every single-byte field. An empty or longer field throws
            // NotSupportedException rather than being truncated.
            if (sourceBytes.Length != 1)
                throw new NotSupportedException();

            return sourceBytes[0];
        }

        private bool ParseBool(byte[] sourceBytes)
        {
            // Strict boolean: 0x00 is false and 0x01 is true. Any other byte, such as 0x02,
            // throws, and so does a field that is not exactly one byte.
            switch (this.ParseByte(sourceBytes))
            {
                case 0x00:
                    {
                        return false;
                    }
                case 0x01:
                    {
                        return true;
                    }
                default:
                    {
                        throw new NotSupportedException();
                    }
            }
        }

        // Запросы статуса ККТ

        // 48
        public CommandExecutionStatus Текущее_состояние_выполнения_команды()
        {
            // Raw two-byte query with no password. The second byte 0x30 is decimal 48, the number
            // in the comment above, and queries 49 to 53 below use 0x31 to 0x35. The reply is one
            // byte read straight from the protocol object.
            ProtocolImplementation.DirectWrite(new byte[] { 0x10, 0x30 });

            return ParseCommandExecutionState(ProtocolImplementation.ReadByte());
        }

        // 49
        public PeripheralDeviceStatus Статус_печатающего_устройства()
        {
            ProtocolImplementation.DirectWrite(new byte[] { 0x10, 0x31 });

            // The reply has the same layout as byte 0 of the header's printing device status. 0x12
            // passes, and 0x1A reports the printer link as not established.
            return ParsePeripheralDeviceStatus(ProtocolImplementation.ReadByte());
        }

        // 50
        public PrinterStatus Offline_статус_печатающего_устройства()
        {
            ProtocolImplementation.DirectWrite(new byte[] { 0x10, 0x32 });

            // Decoded like byte 1 of the header status. Any byte outside the fixed frame throws.
            return ParsePrinterStatus(ProtocolImplementation.ReadByte());
        }

        // 51
        public ErrorStatus Ошибки_печатающего_устройства()
        {
            ProtocolImplementation.DirectWrite(new byte[] { 0x10, 0x33 });

            // Decoded like byte 2 of the header status, with the temperature flag inverted.
            return ParseErrorStatus(ProtocolImplementation.ReadByte());
        }

        // 52
        public PaperStatus Состояние_датчиков_бумаги_1()
        {
            ProtocolImplementation.DirectWrite(new byte[] { 0x10, 0x34 });

            // Decoded like byte 3 of the header status. The paired bits must agree or the query
            // throws.
            return ParsePaperStatus(ProtocolImplementation.ReadByte());
        }

        // 53
        public AdditionalStatus Состояние_датчиков_бумаги_2()
        {
            ProtocolImplementation.DirectWrite(new byte[] { 0x10, 0x35 });

            // Decoded like byte 4 of the header status, so 0x16 is the only reply that does not
            // throw.
            return ParseAdditionalStatus(ProtocolImplementation.ReadByte());
        }

        public PrintingDeviceStatus Состояние_печатающего_устройства()
        {
            // Five separate round trips in the order 49 to 53. A byte that fails its checks
            // throws, the remaining queries are not sent, and no partial result is returned.
            var result = new PrintingDeviceStatus();
            result.PeripheralDeviceStatus = this.Статус_печатающего_устройства();
            result.PrinterStatus = this.Offline_статус_печатающего_устройства();
            result.ErrorStatus = this.Ошибки_печатающего_устройства();
            result.PaperStatus = this.Состояние_датчиков_бумаги_1();
            result.AdditionalStatus = this.Состояние_датчиков_бумаги_2();
            return result;
        }

        // ESC/POS

        // Print and Feed Paper one line
        public void PrintAndFeedPaperOneLine()
        {
            // Nothing is read back after this write, and the same holds for the other ESC/POS
            // methods below.
            this.ProtocolImplementation.Write(new byte[] { 0x0A });
        }

        // Print and Carriage Return
        public void PrintAndCarriageReturn()
        {
            this.ProtocolImplementation.Write(new byte[] { 0x0D });
        }

        // Set Character Right-Side Spacing
        public void SetCharacterRightSideSpacing(byte n)
        {
            // The spacing n is sent unchanged as the third byte.
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x20, n });
        }

        // Select Print Modes
        public void SelectPrintModes(
            bool pitch = false,
            bool emphasized = false,
            bool doubleHigh = false,
            bool doubleWide = false,
            bool underlined = false)
        {
            // Array index 0 is pitch, 3 emphasized, 4 double height, 5 double width and 7
            // underline. Indexes 1, 2 and 6 are always false. ToByte packs the eight flags into
            // the single parameter byte.
            var key = new BitArray(new[] 
            { 
                pitch,
                false,
                false,
                emphasized,
                doubleHigh,
                doubleWide,
                false,
                underlined
            }).ToByte();
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x21, key });
        }

        // Set Absolute Starting Position
        public void SetAbsoluteStartingPosition(UInt16 n)
        {
            // Splits n into low and high bytes, low byte first. For n = 300: 300 % 256 = 44 (0x2C)
            // and 300 / 256 = 1, so the bytes sent are 0x2C 0x01.
            var key1 = (byte)(n % 0x100);
            var key2 = (byte)(n / 0x100);
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x24, key1, key2 });
        }

        // Select/Cancel Underline Mode
        public void SelectOrCancelUnderlineMode(bool select)
        {
            // Only 0x00 or 0x01 is sent, and the two mode toggles below work the same way.
            var key = (byte)(select ? 0x01 : 0x00);
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x2D, key });
        }

        // Set Line Spacing to 1/6 of an inch
        public void SetLineSpacingToOneSixthOfAnInch()
        {
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x32 });
        }

        // Set Line Spacing
        public void SetLineSpacing(byte n)
        {
            // The line spacing n is sent unchanged.
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x33, n });
        }

        // Select/Cancel Emphasized Mode
        public void SelectOrCancelEmphasizedMode(bool select)
        {
            var key = (byte)(select ? 0x01 : 0x00);
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x45, key });
        }

        // Select/Cancel Double-Strike Mode
        public void SelectOrCancelDoubleStrike(bool select)
        {
            var key = (byte)(select ? 0x01 : 0x00);
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x47, key });
        }

        // Print and Feed Paper
        public void PrintAndFeedPaper(byte n)
        {
            // The feed amount n is sent unchanged after the two command bytes.
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x4A, n });
        }

        // Select Justification
        public void SelectJustification(PRIM88Justification justification)
        {
            // The enum's underlying value becomes the parameter byte. The byte cast keeps only the
            // low 8 bits of a larger value.
            var key = (byte)justification;
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x61, key });
        }

        // Print and Feed n Lines
        public void PrintAndFeedNLines(byte n)
        {
            // The line count n is sent unchanged.
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x64, n });
        }

        // Perform Full Knife Cut
        public void PerformFullKnifeCut()
        {
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x69 });
        }

        // Set Horizontal and Vertical Motion Units
        public void SetHorizontalAndVerticalMinimumMotionUnits(byte x, byte y)
        {
            this.ProtocolImplementation.Write(new byte[] { 0x1D, 0x50, x, y });
        }

        // Select Cut Mode and Cut Paper
        public void SelectCutModeAndCutPaper(PRIM88CutMode cutMode, byte n = 0x00)
        {
            // The two "with drive" modes send three bytes and ignore n. The two "without driving"
            // modes append n as a fourth byte. A value outside these four cases writes nothing.
            var key = (byte)cutMode;
            switch (cutMode)
            {
                case PRIM88CutMode.FullCutWithDrive:
                case PRIM88CutMode.PartialCutWithDrive:
                    this.ProtocolImplementation.Write(new byte[] { 0x1D, 0x56, key });
                    break;
                case PRIM88CutMode.FullCutWithoutDriving:
                case PRIM88CutMode.PartialCutWithoutDriving:
                    this.ProtocolImplementation.Write(new byte[] { 0x1D, 0x56, key, n });
                    break;
            }
        }

        // Set Left Margin
        public void SetLeftMargin(UInt16 n)
        {
            // Splits n the same way, low byte first. For n = 320 (0x0140), the bytes sent are 0x40
            // 0x01.
            var key1 = (byte)(n % 0x100);
            var key2 = (byte)(n / 0x100);
            this.ProtocolImplementation.Write(new byte[] { 0x1D, 0x4C, key1, key2 });
        }

        // Select Character Size
        public void SelectCharacterSize(PRIM88CharWidth charWidth, PRIM88CharHeight charHeight)
        {
            var width = (byte)charWidth;
            var height = (byte)charHeight;
            // The width and height enum values are added, not OR-ed, into one byte. The cast keeps
            // only the low 8 bits of the sum.
            var key = (byte)(width + height);
            this.ProtocolImplementation.Write(new byte[] { 0x1D, 0x21, key });
        }

        // Select an International Character Set
        public void SelectAnInternationalCharacterSet(PRIM88CharSet charSet)
        {
            var key = (byte)charSet;
            // The enum's underlying value is sent as the character set byte.
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x52, key });
        }

        // Выдать импульс
        public void GeneratePulse(
            byte m,
            byte t1,
            byte t2)
        {
            // m, t1 and t2 are sent unchanged after the two command bytes, with no reply read.
            this.ProtocolImplementation.Write(new byte[] { 0x1B, 0x70, m, t1, t2 });
        }

        #region Additional

        public void Buffer(string source)
        {
            // Encodes with DefaultEncoding, which is a PRIM88Encoding unless a derived class
            // replaced it.
            this.Buffer(this.DefaultEncoding, source);
        }

        public void Buffer(int codePage, string source)
        {
            // Encoding.GetEncoding throws for a code page the runtime does not provide, so nothing
            // is written in that case.
            this.Buffer(Encoding.GetEncoding(codePage), source);
        }

        public void Buffer(Encoding encoding, string source)
        {
            // The GetBytes extension converts the string, and no line terminator is appended.
            this.Buffer(source.GetBytes(encoding));
        }

        public void Buffer(params byte[] bytes)
        {
            // The bytes go to the protocol object's Write unchanged. Because of params,
            // Buffer(0x0A) and Buffer(new byte[] { 0x0A }) are the same call.
            ProtocolImplementation.Write(bytes);
        }

        #endregion

        public void Dispose()
        {
            // Disposes the owned protocol object. The reference is not cleared, so a second
            // Dispose reaches the protocol object's Dispose again.
            if (this.ProtocolImplementation != null)
            {
                this.ProtocolImplementation.Dispose();
            }
        }
    }
}
