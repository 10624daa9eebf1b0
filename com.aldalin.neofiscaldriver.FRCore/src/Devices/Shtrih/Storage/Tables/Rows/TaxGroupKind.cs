/*
 * Each tax group is one shared instance made by the static initializers, and each registers itself
 * in a map keyed by number, so lookups return that same object. Equality, hashing and ordering all
 * rest on Number alone, so references to one group compare equal and groups sort by number.
 */
using System;
using System.Collections.Generic;

using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public sealed class TaxGroupKind :
        IComparable<TaxGroupKind>, IHasNumberIdentifier
    {
        /// <summary>
        /// This must stay declared above A to D: static fields initialize in textual order, and
        /// each constructor adds to this map.
        /// </summary>
        private static readonly Dictionary<ushort, TaxGroupKind>
            Map =
                new Dictionary<ushort, TaxGroupKind>();

        public static readonly TaxGroupKind A =
            new TaxGroupKind(1, "А");

        public static readonly TaxGroupKind B =
            new TaxGroupKind(2, "Б");

        public static readonly TaxGroupKind C =
            new TaxGroupKind(3, "В");

        public static readonly TaxGroupKind D =
            new TaxGroupKind(4, "Г");

        public static IEnumerable<TaxGroupKind> Values
        {
            get
            {
                return Map.Values;
            }
        }

        public ushort Number { get; }

        public string ShortName { get; }

        private TaxGroupKind(ushort number, string shortName)
        {
            // Zero is rejected, so GetByNumber(0) always yields null. A throw here, or from the
            // duplicate check below, fails the static initialization of the whole type.
            if (number == 0)
            {
                throw new Exception("Значение поля 'Number' не может быть 0");
            }

            Number = number;
            ShortName = shortName;

            if (Map.ContainsKey(Number))
            {
                throw new Exception("Значение поля 'Number' должно быть уникальным");
            }

            Map.Add(number, this);
        }

        public static TaxGroupKind GetByNumber(byte value)
        {
            return GetByNumber((ushort)value);
        }

        /// <summary>
        /// Returns null rather than throwing for a number with no group, such as 0 or 5. The byte
        /// overload widens its value and calls this one.
        /// </summary>
        public static TaxGroupKind GetByNumber(ushort value)
        {
            TaxGroupKind e;

            return
                Map.TryGetValue(value, out e) ?
                    e : null;
        }

        public override bool Equals(object other)
        {
            return
                Equals(other as TaxGroupKind);
        }

        public bool Equals(TaxGroupKind other)
        {
            if ((object)other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static object.Equals boxes both numbers and compares them by value.
            return
                Equals(other.Number, Number);
        }

        public override int GetHashCode()
        {
            return
                Number.GetHashCode();
        }

        public int CompareTo(TaxGroupKind other)
        {
            // A null argument counts as less than any group, so nulls come first in an ascending
            // sort.
            if ((object)other == null)
            {
                return 1;
            }

            if (ReferenceEquals(this, other))
            {
                return 0;
            }

            return
                Number.CompareTo(other.Number);
        }

        public static bool operator ==(TaxGroupKind x, TaxGroupKind y)
        {
            // The casts to object keep these null checks from calling this operator again and
            // recursing.
            return
                (object)x != null ?
                    x.Equals(y) : ((object)y == null);
        }

        public static bool operator !=(TaxGroupKind x, TaxGroupKind y)
        {
            return
                !(x == y);
        }
    }
}
