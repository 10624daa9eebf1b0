using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Слово (половина) значения, хранимая в двухбайтном регистре
    /// </summary>
    public sealed class WordType
    {
        private static readonly Dictionary<string, WordType> Map = new Dictionary<string, WordType>();

        public static readonly WordType Low = new WordType("Low", "Младшее слово");

        public static readonly WordType High = new WordType("High", "Старшее слово");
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
        public static IEnumerable<WordType> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private WordType(string code, string name)
        {
            Code = code;
            Name = name;

            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static WordType GetByCode(string code)
        {
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
