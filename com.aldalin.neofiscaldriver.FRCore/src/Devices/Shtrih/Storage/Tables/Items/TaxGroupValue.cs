/*
 * Holds, for one tax group, the tax amount, the turnover and the modifier-related amount of a
 * document. A nested comparer treats two instances as equal when they have the same runtime type
 * and equal groups. It lets collections merge values by tax group regardless of their amounts.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Items
{
    /// <summary>
    /// Представляет налоговую группу и связанные с ней параметры при осуществлении торгового или расчетного документа.
    /// </summary>
    public class TaxGroupValue
    {
        /// <summary>
        /// Equality ignores Value, Turnover and AffectedValue. Two entries with different amounts
        /// but the same Group count as duplicates.
        /// </summary>
        private sealed class GroupEqualityComparer : IEqualityComparer<TaxGroupValue>
        {
            public bool Equals(TaxGroupValue x, TaxGroupValue y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                // Instances of different runtime types are never equal, even with the same group.
                if (x.GetType() != y.GetType()) return false;
                return Equals(x.Group, y.Group);
            }

            public int GetHashCode(TaxGroupValue obj)
            {
                // Hashes only Group, matching Equals; a null group hashes to 0 and equals only
                // other null-group entries of the same type.
                return (obj.Group != null ? obj.Group.GetHashCode() : 0);
            }
        }

        private static readonly IEqualityComparer<TaxGroupValue> DefaultComparerInstance = new GroupEqualityComparer();

        /// <summary>
        /// Возвращает или задает налоговую группу.
        /// </summary>
        public TaxGroup Group { get; set; }
        /// <summary>
        /// Возвращает или задает фактическую сумму по налогу в указанной налоговой группе.
        /// </summary>
        public decimal Value { get; set; }
        /// <summary>
        /// Возвращает или задает фактический оборот по указанному налогу.
        /// </summary>
        public decimal Turnover { get; set; }
        /// <summary>
        /// Возвращает или задает сумму налоговых изменений (скидки/надбавки) по указанному налогу.
        /// </summary>
        public decimal AffectedValue { get; set; }

        /// <summary>
        /// Returns the same shared comparer instance on every call; it holds no state.
        /// </summary>
        public static IEqualityComparer<TaxGroupValue> DefaultComparer { get { return DefaultComparerInstance; } }
    }
}
