/*
 * Holds the single shared instance of each of the three attributes and finds them by code.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries.EntryAttributes
{
    /// <summary>
    /// Класс фабрика.
    /// </summary>
    public static class EntryAttributes
    {
        public static EntryAttributeBase GetByCode(string code)
        {
            // An unknown or null code gives null.
            return Values.SingleOrDefault(x => x.Code.Equals(code));
        }

        public static Service Service = new Service();
        public static Exchange Exchange = new Exchange();
        public static Reversing Reversing = new Reversing();
        public static Reversing None = null;

        /// <summary>
        /// Declared after the three fields, so in textual initialization order it receives the
        /// created instances and not nulls; None is left out.
        /// </summary>
        private static readonly List<EntryAttributeBase> Values = new List<EntryAttributeBase>
        {
            EntryAttributes.Service,
            EntryAttributes.Exchange,
            EntryAttributes.Reversing
        };
    }
}
