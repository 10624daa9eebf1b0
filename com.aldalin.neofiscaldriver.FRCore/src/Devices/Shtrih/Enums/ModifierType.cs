/*
 * Defines a closed set of modifier kinds as singleton objects, each registered by number in a
 * static map while the type initializes; callers reach them through the static fields or by
 * enumerating Values.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Тип модификатора
    /// </summary>
    public sealed class ModifierType : IHasNumberIdentifier
    {
        /// <summary>
        /// Must stay above the instances: static fields initialize in text order, so the
        /// constructors would otherwise add to a null map.
        /// </summary>
        private static readonly Dictionary<ushort, ModifierType> Map = new Dictionary<ushort, ModifierType>();

        public static readonly ModifierType DISCOUNT = new ModifierType(0, "[Скидка]");

        public static readonly ModifierType MARKUP = new ModifierType(1, "[Наценка]");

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
        public static IEnumerable<ModifierType> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private ModifierType(ushort number, string name)
        {
            Number = number;
            Name = name;

            // A second instance with an already used number would make Add throw and the type fail
            // to initialize.
            Map.Add(number, this);
        }
    }
}
