/*
 * Defines a fixed set of parts that make up a continuous document number, as singleton instances
 * each carrying a code and a display name. Each instance adds itself to a shared dictionary when
 * its static field is initialized, so GetByCode and Values work as soon as the class is loaded.
 * The constructor is private, so no instances exist beyond these fields.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Enums
{
    /// <summary>
    ///     Составная часть сквозного номера документа
    /// </summary>
    public sealed class ContinuousDocumentNumberPart
    {
        /// <summary>
        /// Must stay declared above the instance fields, because static initializers run in textual
        /// order and every constructor call adds to this dictionary.
        /// </summary>
        private static readonly Dictionary<string, ContinuousDocumentNumberPart> Map = new Dictionary<string, ContinuousDocumentNumberPart>();

        public static readonly ContinuousDocumentNumberPart CUSTOM_DOCUMENT_NUMBER = new ContinuousDocumentNumberPart("CUSTOM_DOCUMENT_NUMBER", "Номер документа ФР");

        public static readonly ContinuousDocumentNumberPart X_REPORT_NUMBER = new ContinuousDocumentNumberPart("X_REPORT_NUMBER", "Номер X-отчета");

        public static readonly ContinuousDocumentNumberPart Z_REPORT_NUMBER = new ContinuousDocumentNumberPart("Z_REPORT_NUMBER", "Номер Z-отчета");

        public static readonly ContinuousDocumentNumberPart DOCUMENT_NUMBER = new ContinuousDocumentNumberPart("DOCUMENT_NUMBER", "Номер документа ОФД");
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
        public static IEnumerable<ContinuousDocumentNumberPart> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private ContinuousDocumentNumberPart(string code, string name)
        {
            Code = code;
            Name = name;

            // Dictionary.Add throws on a repeated code, so two instances sharing a code would make
            // type initialization fail.
            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static ContinuousDocumentNumberPart GetByCode(string code)
        {
            // The null check is needed because ContainsKey throws on a null key; an unknown code
            // returns null.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
