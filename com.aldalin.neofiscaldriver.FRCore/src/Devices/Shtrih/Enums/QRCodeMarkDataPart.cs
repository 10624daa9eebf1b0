/*
 * Lists the named pieces of data that may go into a document's QR mark, as singleton objects keyed
 * by a string code. The private constructor registers each one in a map that Values enumerates and
 * GetByCode searches. Code values match the field names.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Часть данных QR-кода метки документа
    /// </summary>
    public sealed class QRCodeMarkDataPart
    {
        /// <summary>
        /// Declared first because each constructor call below adds to it during static
        /// initialization.
        /// </summary>
        private static readonly Dictionary<string, QRCodeMarkDataPart> Map = new Dictionary<string, QRCodeMarkDataPart>();

        public static readonly QRCodeMarkDataPart BIN = new QRCodeMarkDataPart("BIN", "БИН");

        public static readonly QRCodeMarkDataPart RNM = new QRCodeMarkDataPart("RNM", "РНМ");

        public static readonly QRCodeMarkDataPart DOCUMENT_NUMBER = new QRCodeMarkDataPart("DOCUMENT_NUMBER", "Номер документа");

        public static readonly QRCodeMarkDataPart OPERATION_DATE_TIME = new QRCodeMarkDataPart("OPERATION_DATE_TIME", "Дата и время операции");

        public static readonly QRCodeMarkDataPart AMOUNT = new QRCodeMarkDataPart("AMOUNT", "Сумма");

        public static readonly QRCodeMarkDataPart TOTAL_ITEMS_QUANTITY = new QRCodeMarkDataPart("TOTAL_ITEMS_QUANTITY", "Общее количество товаров");

        public static readonly QRCodeMarkDataPart TOTAL_ITEMS_COUNT = new QRCodeMarkDataPart("TOTAL_ITEMS_COUNT", "Количество позиций");

        public static readonly QRCodeMarkDataPart CLIENT_SYSTEM_GUID = new QRCodeMarkDataPart("CLIENT_SYSTEM_GUID", "Идентификатор клиентской системы");

        /// <summary>
        ///     Код
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        ///     Наименование
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///    Перечислимая коллекция
        /// </summary>
        public static IEnumerable<QRCodeMarkDataPart> Values
        {
            get
            {
                // Yields the eight registered parts.
                return Map.Values;
            }
        }

        private QRCodeMarkDataPart(string code, string name)
        {
            Code = code;
            Name = name;

            // Codes must be unique; a repeated code makes Add throw and the whole type fail to
            // load.
            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static QRCodeMarkDataPart GetByCode(string code)
        {
            // The null test comes first because the dictionary throws on a null key; matching uses
            // the default case-sensitive comparer, so "amount" returns null while "AMOUNT" returns
            // AMOUNT.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
