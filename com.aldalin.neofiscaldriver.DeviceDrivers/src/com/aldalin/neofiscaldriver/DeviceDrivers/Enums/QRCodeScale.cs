/*
 * Defines the allowed QR module scale settings as singleton instances, each registered by its code
 * string in a static dictionary during type initialization. Codes "1" to "16" carry the same
 * number as Value, while "Auto" carries 0. Configuration text goes through Parse to GetByCode,
 * numbers go through the int overload, and equality, hashing and ToString all rely on Code alone.
 */
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using System;
using System.Globalization;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Enums
{
    public sealed class QRCodeScale
    {
        /// <summary>
        /// Has to precede all the instance fields: static fields initialize in text order and every
        /// constructor adds to this dictionary, so placed lower it would still be null.
        /// </summary>
        private static readonly Dictionary<string, QRCodeScale> Map = new Dictionary<string, QRCodeScale>();

        public static IEnumerable<QRCodeScale> Values { get { return Map.Values; } }

        public string Code { get; private set; }

        public int Value { get; private set; }

        /// <summary>
        /// The only entry whose Value differs from the number in its code; its code is the word
        /// Auto, not a digit.
        /// </summary>
        public static readonly QRCodeScale Auto = new QRCodeScale("Auto", 0);

        public static readonly QRCodeScale x1 = new QRCodeScale("1", 1);

        public static readonly QRCodeScale x2 = new QRCodeScale("2", 2);

        public static readonly QRCodeScale x3 = new QRCodeScale("3", 3);

        public static readonly QRCodeScale x4 = new QRCodeScale("4", 4);

        public static readonly QRCodeScale x5 = new QRCodeScale("5", 5);

        public static readonly QRCodeScale x6 = new QRCodeScale("6", 6);

        public static readonly QRCodeScale x7 = new QRCodeScale("7", 7);

        public static readonly QRCodeScale x8 = new QRCodeScale("8", 8);

        public static readonly QRCodeScale x9 = new QRCodeScale("9", 9);

        public static readonly QRCodeScale x10 = new QRCodeScale("10", 10);

        public static readonly QRCodeScale x11 = new QRCodeScale("11", 11);

        public static readonly QRCodeScale x12 = new QRCodeScale("12", 12);

        public static readonly QRCodeScale x13 = new QRCodeScale("13", 13);

        public static readonly QRCodeScale x14 = new QRCodeScale("14", 14);

        public static readonly QRCodeScale x15 = new QRCodeScale("15", 15);

        public static readonly QRCodeScale x16 = new QRCodeScale("16", 16);

        private QRCodeScale(string code, int value)
        {
            if (code == null) { throw new Exception("Значение поля 'Code' не может быть NULL."); }
            if (Map.ContainsKey(code)) { throw new Exception("Значение поля 'Code' должно быть уникальным."); }
            this.Code = code;
            this.Value = value;
            Map.Add(code, this);
        }

        public static QRCodeScale GetByCode(string code)
        {
            return Map.ContainsKey(code) ? Map[code] : null;
        }

        /// <summary>
        /// Converts with the invariant culture so the key is plain digits: 5 becomes "5" and
        /// returns x5, while 0 becomes "0" and returns null because Auto is keyed by its word, and
        /// 17 also returns null.
        /// </summary>
        public static QRCodeScale GetByCode(int code)
        {
            return GetByCode(code.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Trimming means " 12 " resolves to x12; matching is case-sensitive, so "auto" gives null
        /// to the second assertion while "Auto" resolves to Auto with Value 0.
        /// </summary>
        public static QRCodeScale Parse(string value)
        {
            AssertionHelper.AssertIsNotEmpty(value).Return("Значение настройки DeviceConfiguration.QRCodeMark.Scale не может быть пустым");
            value = value.Trim();
            QRCodeScale result = GetByCode(value);
            AssertionHelper.AssertIsNotEmpty(result).Return(StringExtensions.FillWith(
                "Значение настройки DeviceConfiguration.QRCodeMark.Scale имеет некорректный формат, используется недопустимый размер одного графического модуля QR-кода: '{0}'", value));
            return result;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as QRCodeScale);
        }

        /// <summary>
        /// Two instances compare equal only when their codes match; since codes are unique and the
        /// constructor is private, this coincides with reference identity.
        /// </summary>
        public bool Equals(QRCodeScale other)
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

        public static bool operator ==(QRCodeScale x, QRCodeScale y)
        {
            if (((object)x) == null) { if (((object)y) == null) { return true; } return false; }
            return x.Equals(y);
        }

        public static bool operator !=(QRCodeScale x, QRCodeScale y)
        {
            return !(x == y);
        }

        public override string ToString()
        {
            return Code;
        }
    }
}
