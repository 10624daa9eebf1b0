/*
 * Distinguishes primary and secondary ways of forming a receipt request, as two singleton objects
 * keyed by string code in a static map filled by the private constructor; Values lists them and
 * GetByCode resolves a code.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Способ формирования запроса чека
    /// </summary>
    public sealed class TicketRequestCreatorType
    {
        /// <summary>
        /// Must be initialized before the two instances below, which add themselves to it from the
        /// constructor.
        /// </summary>
        private static readonly Dictionary<string, TicketRequestCreatorType> Map = new Dictionary<string, TicketRequestCreatorType>();

        public static readonly TicketRequestCreatorType PRIMARY = new TicketRequestCreatorType("PRIMARY", "Первичный");

        public static readonly TicketRequestCreatorType SECONDARY = new TicketRequestCreatorType("SECONDARY", "Вторичный");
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
        public static IEnumerable<TicketRequestCreatorType> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private TicketRequestCreatorType(string code, string name)
        {
            Code = code;
            Name = name;

            // Codes act as unique keys; repeating one makes Add throw while the type initializes.
            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static TicketRequestCreatorType GetByCode(string code)
        {
            // Lookup is case-sensitive: "PRIMARY" gives PRIMARY, while "primary", an unknown code
            // or null all give null.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
