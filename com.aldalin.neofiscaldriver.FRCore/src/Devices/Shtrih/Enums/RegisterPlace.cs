/*
 * Names where a register value accumulates (running total, session, receipt, last session) as
 * fixed singletons looked up by string code; each constructor adds its instance to a static map
 * read by Values and GetByCode.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Место накопления регистра
    /// </summary>
    public sealed class RegisterPlace
    {
        /// <summary>
        /// Must precede the instances, otherwise it is still null when their constructors add to
        /// it.
        /// </summary>
        private static readonly Dictionary<string, RegisterPlace> Map = new Dictionary<string, RegisterPlace>();

        public static readonly RegisterPlace ABSOLUTE = new RegisterPlace("ABSOLUTE", "Нарастающим итогом");

        public static readonly RegisterPlace IN_SESSION = new RegisterPlace("IN_SESSION", "За смену");

        public static readonly RegisterPlace IN_TICKET = new RegisterPlace("IN_TICKET", "В чеке");

        public static readonly RegisterPlace IN_LAST_SESSION = new RegisterPlace("IN_LAST_SESSION", "За последнюю смену");

        /// <summary>
        /// UNDEFINED is an ordinary registered value, distinct from the null that GetByCode returns
        /// for an unknown code.
        /// </summary>
        public static readonly RegisterPlace UNDEFINED = new RegisterPlace("UNDEFINED", "Не определено");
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
        public static IEnumerable<RegisterPlace> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private RegisterPlace(string code, string name)
        {
            Code = code;
            Name = name;

            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static RegisterPlace GetByCode(string code)
        {
            // Null and unknown codes both give null; lookup is case-sensitive, so "in_session" is
            // not found.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
