/*
 * Identifies what rounding is applied to, positions or modifiers, using two singleton objects that
 * the private constructor registers by code; Values enumerates them and GetByCode maps a code
 * back.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Цель округления
    /// </summary>
    public sealed class RoundingTarget
    {
        /// <summary>
        /// Must stay before POSITIONS and MODIFIERS, since static fields initialize in order and
        /// those constructors use it.
        /// </summary>
        private static readonly Dictionary<string, RoundingTarget> Map = new Dictionary<string, RoundingTarget>();

        public static readonly RoundingTarget POSITIONS = new RoundingTarget("POSITIONS", "Позиции");

        public static readonly RoundingTarget MODIFIERS = new RoundingTarget("MODIFIERS", "Модификаторы");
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
        public static IEnumerable<RoundingTarget> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private RoundingTarget(string code, string name)
        {
            Code = code;
            Name = name;

            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static RoundingTarget GetByCode(string code)
        {
            // Null short-circuits before ContainsKey, which rejects null keys; an unknown code
            // such as "TOTAL" also returns null.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
