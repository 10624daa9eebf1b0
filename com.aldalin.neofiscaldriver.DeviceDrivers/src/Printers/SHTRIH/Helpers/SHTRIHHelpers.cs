/*
 * Decodes raw reply bytes from the cash register into .NET values and readable Russian text.
 * SHTRIHByteArrayReader extends the shared byte reader with fixed-layout fields: a three-byte date
 * and time, a two-byte version and a six-byte INN. When it is given no encoding, it defaults to
 * the STRK1048 encoding. The static extension classes turn single status bytes, or the two flag
 * bytes, into strings and the SHTRIHFRStateFlags object that the response classes hold. The mode
 * tables are built once in a static constructor and are only read afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Responses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers.Encodings;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Helpers
{
    // ReSharper disable InconsistentNaming
    public class SHTRIHByteArrayReader : ByteArrayReader
    {
        // ReSharper restore InconsistentNaming
        protected override Encoding DEFAULT_ENCODING { get { return new STRK1048Encoding(); } }

        public SHTRIHByteArrayReader(byte[] source) : this(null, source)
        {
        }

        // ReSharper disable InconsistentNaming
        public SHTRIHByteArrayReader(Encoding encoding, byte[] source)
            : base(encoding, source)
        {
        }
        // ReSharper restore InconsistentNaming

        public DateTime ReadDate()
        {
            // The fields come as day, month and year, one byte each. The year byte is added to
            // 2000.
            var day = ReadByte();
            var month = ReadByte();
            var year = ReadByte();
            // A day or month the calendar does not allow, such as month 13, makes the DateTime
            // constructor throw ArgumentOutOfRangeException.
            return new DateTime(2000 + (int)year, (int)month, (int)day);
        }

        public TimeSpan ReadTime()
        {
            // The fields come as hour, minute and second in that order. TimeSpan accepts
            // components beyond their usual range, so hour 25 yields a span longer than a day
            // rather than an error.
            var hour = ReadByte();
            var minute = ReadByte();
            var second = ReadByte();
            return new TimeSpan((int)hour, (int)minute, (int)second);
        }

        public string ReadVersion()
        {
            var integer = ReadByte();
            var fraction = ReadByte();
            // Each byte becomes the character with that numeric code, so bytes 0x31 and 0x30 give
            // "1.0".
            return new string(new[] { Convert.ToChar(integer), '.', Convert.ToChar(fraction) });
        }

        public string ReadINN()
        {
            // A field of six 0xFF bytes is treated as unset and yields null. Any other content is
            // turned into a number by ToUInt64 and written in invariant culture.
            var resultBytes = ReadBytes(6);
            if (resultBytes.All(x => x == 0xFF))
            {
                return null;
            }

            return resultBytes.ToUInt64().ToString(CultureInfo.InvariantCulture);
        }
    }

    public static class SHTRIHDeviceTypeSubTypeHelper
    {
        public static string ParseDeviceType(this byte source)
        {
            // Only code 0 has a text. Every other code gives null, so callers must accept a
            // missing value.
            switch (source)
            {
                case 0:
                    return "ККМ";
                default:
                    return null;
            }
        }

        public static string ParseDeviceSubType(this byte source)
        {
            // Only sub-type 0 is known. Any other value returns null.
            switch (source)
            {
                case 0:
                    return "Фискальный регистратор";
                default:
                    return null;
            }
        }
    }

    public static class SHTRIHDeviceLanguageHelper
    {
        public static string ParseDeviceLanguage(this byte source)
        {
            // Codes 0 to 8 map to language names, and anything else returns null.
            switch (source)
            {
                case 0:
                    return "русский";
                case 1:
                    return "английский";
                case 2:
                    return "эстонский";
                case 3:
                    return "казахский";
                case 4:
                    return "белорусский";
                case 5:
                    return "армянский";
                case 6:
                    return "грузинский";
                case 7:
                    return "украинский";
                case 8:
                    return "киргизский";

                default:
                    return null;
            }
        }
    }

    public static class SHTRIHDeviceModelHelper
    {
        public static string ParseDeviceModel(this byte source)
        {
            // The model is kept as its decimal number rather than a name, so byte 17 becomes "17".
            return source.ToString(CultureInfo.InvariantCulture);
        }
    }

    public static class SHTRIHFRStateFlagsHelper
    {
        public static SHTRIHFRStateFlags ParseFRStateFlags(this byte[] source)
        {
            // BitArray numbers bits from the least significant bit of the first byte, so indices 8
            // to 15 come from the second byte. The source needs at least two bytes, or reading
            // index 8 throws ArgumentOutOfRangeException. Bits 2, 3, 5, 12, 13 and 14 are not
            // mapped.
            var array = new BitArray(source);
            var result = new SHTRIHFRStateFlags()
                {
                    OperationLogRoll = array[0],
                    CheckTapeRoll = array[1],
                    DecimalPointPosition = array[4],
                    OpticalSensorLogRoll = array[6],
                    OpticalSensorCheckRoll = array[7],
                    LeverThermalControlTape = array[8],
                    LeverThermalCheckTape = array[9],
                    CaseCover = array[10],
                    MoneyBox = array[11],
                    IncreasedAccuracyCount = array[15],
                };
            return result;
        }
    }

    public static class SHTRIHModeSubModeHelper
    {
        /// <summary>
        /// This table is keyed by double, and the byte nibble used in ParseFRMode converts to it
        /// implicitly. All sixteen nibble values from 0 to 15 are present, so the mode lookup
        /// cannot miss.
        /// </summary>
        private static Dictionary<double, string> modes;

        private static Dictionary<int, string> subModes;

        /// <summary>
        /// These are the state tables for the three modes whose high nibble carries a state: 8, 13
        /// and 14.
        /// </summary>
        private static Dictionary<int, Dictionary<int, string>> modeStates;

        static SHTRIHModeSubModeHelper()
        {
            modes = new Dictionary<double, string>()
            {
                { 0, "Принтер в рабочем режиме" },
                { 1, "Выдача данных" },
                { 2, "Открытая смена, 24 часа не кончились" },
                { 3, "Открытая смена, 24 часа кончились" },
                { 4, "Закрытая смена" },
                { 5, "Блокировка по неправильному паролю налогового инспектора" },
                { 6, "Ожидание подтверждения ввода даты" },
                { 7, "Разрешение изменения положения десятичной точки" },
                { 8, "Открытый документ" },
                { 9, "Режим разрешения технологического обнуления" },
                { 10, "Тестовый прогон" },
                { 11, "Печать полного фискального отчета" },
                { 12, "Печать отчета ЭКЛЗ" },
                { 13, "Работа с фискальным подкладным документом" },
                { 14, "Печать подкладного документа" },
                { 15, "Фискальный подкладной документ сформирован" },
            };

            var receiptModeStates = new Dictionary<int, string>()
            {
                { 0, "Продажа" },
                { 1, "Покупка" },
                { 2, "Возврат продажи" },
                { 3, "Возврат покупки" },
            };

            var fiscalReceiptDocumentModes = new Dictionary<int, string>()
            {
                { 0, "Продажа (открыт)" },
                { 1, "Покупка (открыт)" },
                { 2, "Возврат продажи (открыт)" },
                { 3, "Возврат покупки (открыт)" },
            };

            var underlaidDocumentModes = new Dictionary<int, string>()
            {
                { 0, "Ожидание загрузки" },
                { 1, "Загрузка и позициониров" },
                { 2, "Позиционирование" },
                { 3, "Печать" },
                { 4, "Печать закончена" },
                { 5, "Выброс документа" },
                { 6, "Ожидание извлечения" },
            };

            modeStates = new Dictionary<int, Dictionary<int, string>>()
            {
                { 8, receiptModeStates },
                { 13, fiscalReceiptDocumentModes },
                { 14, underlaidDocumentModes },
            };

            subModes = new Dictionary<int, string>()
            {
                { 0, "Бумага есть" },
                { 1, "Пассивное отсутствие бумаги"},
                { 2, "Активное отсутствие бумаги" },
                { 3, "После активного отсутствия бумаги" },
                { 4, "Фаза печати операции полных фискальных отчетов" },
                { 5, "Фаза печати операции" }
            };
        }

        public static string ParseFRMode(this byte source)
        {
            // The low nibble is the mode and the high nibble is the state within it. For 0x28,
            // mode 8 and state 2 give the mode-8 text and the state-2 receipt text joined by " :
            // ".
            var modePart = (byte)(source & 0x0F);
            var modeSubPart = (byte) ((source >> 4) & 0x0F);

            switch (modePart)
            {
                case 8:
                case 13:
                case 14:
                    // Only these three modes append a state text. A high nibble missing from that
                    // mode's table (above 3 for modes 8 and 13, above 6 for mode 14) raises
                    // KeyNotFoundException.
                    return string.Format("{0} : {1}", modes[modePart], modeStates[modePart][modeSubPart]);

                default:
                    // For every other mode the high nibble is ignored.
                    return string.Format("{0}", modes[modePart]);
            }
        }

        public static string ParseFRSubMode(this byte source)
        {
            // Unknown sub-modes (above 5) give an empty string rather than null. The text returned
            // for 5 is the exact string the adapter's IsPrinting compares against.
            return subModes.ContainsKey(source) ? subModes[source] : string.Empty;
        }
    }
    // ReSharper restore InconsistentNaming
}
