/*
 * Offers three rounding modes (mathematical, up and down) as singleton objects registered by code
 * in a static map; callers turn a code back into an instance with GetByCode or enumerate all of
 * them through Values.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Метод округления
    /// </summary>
    public sealed class RoundingMethod
    {
        /// <summary>
        /// Kept above the three instances so it already exists when their constructors add to it.
        /// </summary>
        private static readonly Dictionary<string, RoundingMethod> Map = new Dictionary<string, RoundingMethod>();

        public static readonly RoundingMethod MATHEMATICAL = new RoundingMethod("MATHEMATICAL", "Математическое");

        public static readonly RoundingMethod UP = new RoundingMethod("UP", "В большую сторону");

        public static readonly RoundingMethod DOWN = new RoundingMethod("DOWN", "В меньшую сторону");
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
        public static IEnumerable<RoundingMethod> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private RoundingMethod(string code, string name)
        {
            Code = code;
            Name = name;

            // Each code may appear once; a duplicate throws during static initialization.
            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static RoundingMethod GetByCode(string code)
        {
            // Returns null for null or unrecognized codes instead of throwing; matching is
            // case-sensitive, so "Up" is not found but "UP" is.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
