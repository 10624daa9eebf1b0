/*
 * Closed set of serial-number representations, numeric or string, implemented as a class with
 * static instances. Each instance registers itself by code in a static dictionary used for lookup
 * and enumeration. The dictionary is declared before the instances, so static initialization in
 * textual order creates it before either constructor runs. Unlike `OFDType`, codes are not trimmed
 * and there is no `ToString` override. Equality, hashing and `==` all use `Code`.
 */
using System.Collections.Generic;

namespace com.aldalin.brasalor.FSCCommons.Classes.Enums
{
    public sealed class SerialNumberType
    {
        private static Dictionary<string, SerialNumberType> map = new Dictionary<string, SerialNumberType>();

        public static SerialNumberType NUMBER = new SerialNumberType("NUMBER", "Числовое представление заводского номера");

        public static SerialNumberType STRING = new SerialNumberType("STRING", "Строковое представление заводского номера");

        public static IEnumerable<string> Codes
        {
            get
            {
                return SerialNumberType.map.Keys;
            }
        }

        public static IEnumerable<SerialNumberType> Values
        {
            get
            {
                return SerialNumberType.map.Values;
            }
        }

        public string Code { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Null code or name throws, and so does a duplicate code. Either surfaces as a
        /// type-initialization failure, because the constructor only runs from the static fields.
        /// </summary>
        private SerialNumberType(string code, string name)
        {
            if (code == null)
            {
                throw new System.Exception("Значение поля 'Code' не может быть NULL.");
            }
            if (name == null)
            {
                throw new System.Exception("Значение поля 'Name' не может быть NULL.");
            }
            this.Code = code;
            this.Name = name;

            if (SerialNumberType.map == null)
            {
                SerialNumberType.map = new Dictionary<string, SerialNumberType>();
            }

            if (SerialNumberType.map.ContainsKey(Code))
            {
                throw new System.Exception("Значение поля 'Code' должно быть уникальным.");
            }

            SerialNumberType.map.Add(code, this);
        }

        /// <summary>
        /// A null code is checked explicitly and returns null, as does any unregistered code.
        /// Matching is case-sensitive.
        /// </summary>
        public static SerialNumberType GetByCode(string code)
        {
            if (code != null && SerialNumberType.map.ContainsKey(code)) return SerialNumberType.map[code];

            return null;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SerialNumberType);
        }

        public bool Equals(SerialNumberType other)
        {
            if (other == null) return false;

            if (object.ReferenceEquals(this, other)) return true;

            if (other.Code == this.Code) return object.Equals(other.Code, this.Code);

            return false;
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }

        /// <summary>
        /// Null on the left is equal only to null. Otherwise `Equals` compares codes.
        /// </summary>
        public static bool operator ==(SerialNumberType x, SerialNumberType y)
        {
            if (object.ReferenceEquals(x, null))
            {
                return object.ReferenceEquals(y, null);
            }

            return x.Equals(y);
        }

        public static bool operator !=(SerialNumberType x, SerialNumberType y) { return !(x == y); }
    }
}
