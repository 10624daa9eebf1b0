/*
 * Treats two Tax objects as equal when both TaxType and Percent match, so lookups and grouping
 * through this comparer ignore every other Tax field.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers.Comparers
{
    /// <summary>
    /// Налоги равны, если совпадают их тип и ставка
    /// </summary>
    public class TaxEqualityComparer : IEqualityComparer<Tax>
    {
        public static readonly TaxEqualityComparer Instance = new TaxEqualityComparer();

        public bool Equals(Tax x, Tax y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;

            return x.TaxType == y.TaxType && x.Percent == y.Percent;
        }

        public int GetHashCode(Tax obj)
        {
            // Hashes only the two compared fields, so equal taxes always share a hash; null hashes
            // to 0, consistent with Equals treating two nulls as equal.
            return obj == null ? 0 : obj.TaxType.GetHashCode() ^ obj.Percent.GetHashCode();
        }
    }
}
