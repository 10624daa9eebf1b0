/*
 * Closed set of fiscal data operator types, implemented as a class with static instances. Each
 * instance registers itself by its trimmed code in a static map that backs code lookup and
 * enumeration. Equality and hashing use `Code` only. Because `Map` is declared after the instances
 * and static initializers run in textual order, the constructor must create the map itself when it
 * is still null.
 */
using System.Collections.Generic;

namespace com.aldalin.brasalor.FSCCommons.Classes.Enums
{
    public sealed class OFDType
    {
        public static readonly OFDType KTC = new OFDType("KTC", "ОФД - АО «Казахтелеком»");

        public static readonly OFDType TTC = new OFDType("TTC", "ОФД - АО «Транстелеком»");

        public static readonly OFDType KOFD = new OFDType("KOFD", "ОФД - KOFD");

        public static readonly OFDType WOFD = new OFDType("WOFD", "ОФД - WOFD");

        public static readonly OFDType AOFD = new OFDType("AOFD", "ОФД - AOFD");

        private static Dictionary<string, OFDType> Map { get; set; }

        public string Code { get; private set; }

        public string Name { get; private set; }

        public static IEnumerable<string> Codes
        {
            get
            {
                return Map.Keys;
            }
        }

        public static IEnumerable<OFDType> Values
        {
            get
            {
                return Map.Values;
            }
        }

        /// <summary>
        /// Null code or name throws. A code that is already registered also throws, and because
        /// this runs during static initialization it surfaces as a `TypeInitializationException` on
        /// first use of the type.
        /// </summary>
        private OFDType(string code, string name)
        {
            if (code == null)
            {
                throw new System.Exception("Значение поля 'Code' не может быть NULL.");
            }

            if (name == null)
            {
                throw new System.Exception("Значение поля 'Name' не может быть NULL.");
            }
            // The code is trimmed before the uniqueness check, so ` KTC` and `KTC` would collide.
            this.Code = code.Trim();
            this.Name = name.Trim();

            if (OFDType.Map == null)
            {
                OFDType.Map = new Dictionary<string, OFDType>();
            }

            if (OFDType.Map.ContainsKey(this.Code))
            {
                throw new System.Exception("Значение поля 'Code' должно быть уникальным.");
            }

            OFDType.Map.Add(this.Code, this);
        }

        /// <summary>
        /// The lookup is exact and case-sensitive, and an unregistered code gives null.
        /// </summary>
        public static OFDType GetByCode(string code)
        {
            if (OFDType.Map.ContainsKey(code)) return OFDType.Map[code];

            return null;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as OFDType);
        }

        public bool Equals(OFDType other)
        {
            if (other == null) return false;

            if (object.ReferenceEquals(this, other)) return true;

            if (other.Code == this.Code) return object.Equals(other.Code, this.Code);

            return false;
        }

        public override string ToString()
        {
            return Code;
        }

        public override int GetHashCode()
        {
            return this.Code.GetHashCode();
        }

        /// <summary>
        /// Two null references are equal. A null compared with an instance is unequal in either
        /// order.
        /// </summary>
        public static bool operator ==(OFDType x, OFDType y)
        {
            if (object.ReferenceEquals(x, null))
            {
                return object.ReferenceEquals(y, null);
            }

            return x.Equals(y);
        }

        public static bool operator !=(OFDType x, OFDType y) { return !(x == y); }
    }
}
