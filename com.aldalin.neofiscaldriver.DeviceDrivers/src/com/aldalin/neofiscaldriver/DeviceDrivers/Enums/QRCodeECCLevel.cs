/*
 * Defines a closed set of four QR error-correction levels as singleton instances that register
 * themselves by code in a static dictionary while the type initializes. Configuration text goes
 * through Parse, which trims it and looks it up with GetByCode. Equality, hashing and ToString all
 * go through Code, so each level behaves as its code string.
 */
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Enums
{
	public sealed class QRCodeECCLevel
	{
        /// <summary>
        /// Must stay declared above L, M, Q and H: static fields initialize in text order and each
        /// constructor adds to this dictionary, so placed below them it would still be null.
        /// </summary>
        private static readonly Dictionary<string, QRCodeECCLevel> Map = new Dictionary<string, QRCodeECCLevel>();

        public static IEnumerable<QRCodeECCLevel> Values { get { return Map.Values; } }

        public string Code { get; private set; }

        public string Description { get; private set; }

        public static readonly QRCodeECCLevel L = new QRCodeECCLevel("L", "Уровень коррекции ошибок 7%");

        public static readonly QRCodeECCLevel M = new QRCodeECCLevel("M", "Уровень коррекции ошибок 15%");

        public static readonly QRCodeECCLevel Q = new QRCodeECCLevel("Q", "Уровень коррекции ошибок 25%");

        public static readonly QRCodeECCLevel H = new QRCodeECCLevel("H", "Уровень коррекции ошибок 30%");

        /// <summary>
        /// Private, so only the four fields above create instances; a null or repeated code throws
        /// while the type initializes, which keeps exactly one instance per code.
        /// </summary>
        private QRCodeECCLevel(string code, string description)
        {
            if (code == null) { throw new Exception("Значение поля 'Code' не может быть NULL."); }
            if (Map.ContainsKey(code)) { throw new Exception("Значение поля 'Code' должно быть уникальным."); }
            this.Code = code;
            this.Description = description;
            Map.Add(code, this);
        }

        public static QRCodeECCLevel GetByCode(string code)
        {
            return Map.ContainsKey(code) ? Map[code] : null;
        }

        /// <summary>
        /// Trims before the lookup, and the lookup is case-sensitive, so " Q " yields Q while "q"
        /// finds nothing and the second assertion receives null, with the trimmed value named in
        /// its message.
        /// </summary>
        public static QRCodeECCLevel Parse(string value)
        {
            AssertionHelper.AssertIsNotEmpty(value).Return("Значение настройки DeviceConfiguration.QRCodeMark.ECCLevel не может быть пустым");
            value = value.Trim();
            QRCodeECCLevel result = GetByCode(value);
            AssertionHelper.AssertIsNotEmpty(result).Return(StringExtensions.FillWith(
                "Значение настройки DeviceConfiguration.QRCodeMark.ECCLevel имеет некорректный формат, используется недопустимый уровень коррекции ошибок QR-кода: '{0}'", value));
            return result;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as QRCodeECCLevel);
        }

        public bool Equals(QRCodeECCLevel other)
        {
            if ((object)other == null) return false;
            if ((object)this == (object)other) return true;
            if (other.Code == Code) return Object.Equals(other.Code, this.Code);
            return false;
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }

        public static bool operator ==(QRCodeECCLevel x, QRCodeECCLevel y)
        {
            if (((object)x) == null) { if (((object)y) == null) { return true; } return false; }
            return x.Equals(y);
        }

        public static bool operator !=(QRCodeECCLevel x, QRCodeECCLevel y)
        {
            return !(x == y);
        }

        public override string ToString()
        {
            return Code;
        }
	}
}
