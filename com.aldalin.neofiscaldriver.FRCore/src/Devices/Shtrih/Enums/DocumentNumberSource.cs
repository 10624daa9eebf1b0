/*
 * Offers two sources for a document number, a register or a counter, as singleton instances that
 * carry a code and a display name. Each instance registers itself in Map by code, and Values and
 * GetByCode read from it.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Источник номера документа
    /// </summary>
    public sealed class DocumentNumberSource
    {
        /// <summary>
        /// Must stay above REGISTER and COUNTER, because static fields initialize in declaration
        /// order and their constructors add to this map.
        /// </summary>
        private static readonly Dictionary<string, DocumentNumberSource> Map = new Dictionary<string, DocumentNumberSource>();

        public static readonly DocumentNumberSource REGISTER = new DocumentNumberSource("REGISTER", "Регистр");

        public static readonly DocumentNumberSource COUNTER = new DocumentNumberSource("COUNTER", "Счетчик");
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
        public static IEnumerable<DocumentNumberSource> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private DocumentNumberSource(string code, string name)
        {
            Code = code;
            Name = name;

            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static DocumentNumberSource GetByCode(string code)
        {
            // Lookup is by code only and is case-sensitive; "register" or null returns null.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
