/*
 * Defines deposit and withdrawal as the only two money placement instances, each keyed by number
 * in a static map that is filled while the type initializes and exposed through Values.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Тип размещения денег
    /// </summary>
    public sealed class MoneyPlacementType : IHasNumberIdentifier
    {
        /// <summary>
        /// Declared before DEPOSIT and WITHDRAWL so it exists when their constructors run; moving
        /// it below them would leave it null at that point.
        /// </summary>
        private static readonly Dictionary<ushort, MoneyPlacementType> Map = new Dictionary<ushort, MoneyPlacementType>();

        public static readonly MoneyPlacementType DEPOSIT = new MoneyPlacementType(0, "[Внесение]");

        public static readonly MoneyPlacementType WITHDRAWL = new MoneyPlacementType(1, "[Изъятие]");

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
        public static IEnumerable<MoneyPlacementType> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private MoneyPlacementType(ushort number, string name)
        {
            Number = number;
            Name = name;

            // Numbers are dictionary keys, so each new instance needs a number not yet taken; 0
            // and 1 are in use.
            Map.Add(number, this);
        }
    }
}
