/*
 * Lists the address forms a receipt can print, full or short, as singleton instances with a code
 * and a display name. The instances register themselves by code during class initialization, which
 * is what GetByCode and Values read.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Enums
{
    /// <summary>
    ///     Адрес, печатаемый в чеке
    /// </summary>
    public sealed class PrintAddressType
    {
        /// <summary>
        /// Declared first on purpose: the LONG and SHORT initializers call the constructor, which
        /// writes here.
        /// </summary>
        private static readonly Dictionary<string, PrintAddressType> Map = new Dictionary<string, PrintAddressType>();

        public static readonly PrintAddressType LONG = new PrintAddressType("LONG", "Полный адрес");

        public static readonly PrintAddressType SHORT = new PrintAddressType("SHORT", "Краткий адрес");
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
        public static IEnumerable<PrintAddressType> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private PrintAddressType(string code, string name)
        {
            Code = code;
            Name = name;

            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static PrintAddressType GetByCode(string code)
        {
            // Returns null for a null or unregistered code instead of throwing.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
