/*
 * Models the four trade operations as fixed singleton objects; the private constructor registers
 * each one in a number-keyed map, which Values reads.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Тип торговой операции (номер - тип документа при открытии чека)
    /// </summary>
    public sealed class OperationType : IHasNumberIdentifier
    {
        /// <summary>
        /// Has to be initialized before the four instances below, since each of their constructors
        /// adds to it.
        /// </summary>
        private static readonly Dictionary<ushort, OperationType> Map = new Dictionary<ushort, OperationType>();

        public static readonly OperationType SELL = new OperationType(0, "[Продажа]");

        public static readonly OperationType BUY = new OperationType(1, "[Покупка]");

        /// <summary>
        /// Example: RETURN_SELL carries Number 2, the value used for a sale return.
        /// </summary>
        public static readonly OperationType RETURN_SELL = new OperationType(2, "[Возврат продажи]");

        public static readonly OperationType RETURN_BUY = new OperationType(3, "[Возврат покупки]");

        /// <summary>
        ///     Номер
        /// </summary>
        public ushort Number { get; private set; }

        /// <summary>
        ///     Наименование
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///    Перечислимая коллекция
        /// </summary>
        public static IEnumerable<OperationType> Values
        {
            get
            {
                // Returns the map's own value collection rather than a copy; it holds exactly the
                // four instances.
                return Map.Values;
            }
        }

        private OperationType(ushort number, string name)
        {
            Number = number;
            Name = name;

            // A duplicate number makes Add throw ArgumentException during static initialization.
            Map.Add(number, this);
        }
    }
}
