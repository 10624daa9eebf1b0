/*
 * Defines a closed set of third-party data-type values, each a code with a description, that
 * register themselves in a shared dictionary as they are constructed. The static fields are built
 * during type initialization, so every value can be looked up by code once the class is first
 * touched. Equality and hashing go by code only.
 */
using com.aldalin.brasalor.Domain.Entities.ThirdPartySystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem
{
    public sealed class TPSInterfaceDataType
    {
        /// <summary>
        /// Keyed by code, with no initializer; the first constructor call creates it, because the
        /// static instances below are constructed while the type initializes.
        /// </summary>
        private static Dictionary<string, TPSInterfaceDataType> map;

        public static readonly TPSInterfaceDataType SellAndReturn = new TPSInterfaceDataType("SELL_AND_RETURN", "Продажа и возврат продажи");
        public static readonly TPSInterfaceDataType BuyAndReturn = new TPSInterfaceDataType("BUY_AND_RETURN", "Покупка и возврат покупки");
        public static readonly TPSInterfaceDataType Service = new TPSInterfaceDataType("SERVICE", "Служебные операции");

        public string Code { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Returns a new list on each call, so callers can change it without touching the registry.
        /// </summary>
        public static List<string> Codes
        {
            get
            {
                return map.Keys.ToList();
            }
        }

        public static List<TPSInterfaceDataType> Values
        {
            get
            {
                return map.Values.ToList();
            }
        }

        private TPSInterfaceDataType(string code, string description)
        {
            if (code == null)
            {
                throw new Exception("Значение поля 'Code' не может быть NULL.");
            }
            if (description == null)
            {
                throw new Exception("Значение поля 'Description' не может быть NULL.");
            }
            Code = code;
            Description = description;

            if (map == null)
            {
                map = new Dictionary<string, TPSInterfaceDataType>();
            }

            // A repeated code throws during type initialization, which reaches callers as a
            // TypeInitializationException on first use of the class.
            if (map.ContainsKey(Code))
            {
                throw new Exception("Значение поля 'Code' должно быть уникальным.");
            }

            map.Add(code, this);
        }

        /// <summary>
        /// Null or unknown codes return null instead of throwing; "SERVICE" returns Service, but
        /// "service" returns null because the dictionary uses the default case-sensitive comparer.
        /// </summary>
        public static TPSInterfaceDataType GetByCode(string code)
        {
            if (code == null)
                return null;
            else if (map.ContainsKey(code))
                return map[code];

            return null;
        }
        
        // Переопределенный метод Equals.
        public override bool Equals(object obj)
        {
            return Equals(obj as TPSInterfaceDataType);
        }

        public bool Equals(TPSInterfaceDataType other)
        {
            if (ReferenceEquals(other, null))
                return false;
            else if (ReferenceEquals(this, other))
                return true;

            if (other.Code == Code)
                return object.Equals(other.Code, Code);
            else
                return false;
        }

        // Переопределенный метод GetHashCode.
        public override int GetHashCode()
        {
            // Hashing by code matches Equals, so equal values land in the same bucket in
            // dictionaries and sets.
            return Code.GetHashCode();
        }

        public static bool operator ==(TPSInterfaceDataType x, TPSInterfaceDataType y)
        {
            if (ReferenceEquals(x, null))
            {
                return ReferenceEquals(y, null);
            }

            return x.Equals(y);
        }

        public static bool operator !=(TPSInterfaceDataType x, TPSInterfaceDataType y)
        {
            return !(x == y);
        }
    }
}
