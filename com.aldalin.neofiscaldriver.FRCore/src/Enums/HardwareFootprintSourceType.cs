/*
 * Lists the sources hardware information can be read from as singleton instances with a code and a
 * display name. Each instance registers itself by code while the class initializes; lookup by code
 * and enumeration both read that registry.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Enums
{
    /// <summary>
    ///     Источник информации об аппаратной части
    /// </summary>
    public sealed class HardwareFootprintSourceType
    {
        /// <summary>
        /// Has to be initialized before the WMI and FILE fields below, because their constructors
        /// add to it and static initializers run top to bottom.
        /// </summary>
        private static readonly Dictionary<string, HardwareFootprintSourceType> Map = new Dictionary<string, HardwareFootprintSourceType>();

        public static readonly HardwareFootprintSourceType WMI = new HardwareFootprintSourceType("WMI", "Сведения WMI");

        public static readonly HardwareFootprintSourceType FILE = new HardwareFootprintSourceType("FILE", "Файл");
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
        public static IEnumerable<HardwareFootprintSourceType> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private HardwareFootprintSourceType(string code, string name)
        {
            Code = code;
            Name = name;

            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static HardwareFootprintSourceType GetByCode(string code)
        {
            // Null or unknown codes give null; ContainsKey alone would throw on null.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
