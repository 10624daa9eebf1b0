/*
 * Turns texts into dates, numbers, booleans and enum members under the invariant culture. Each
 * ParseX throws on text it cannot read, while the matching SafelyParseX returns null instead. The
 * decimal, float and boolean readers rely on CommonObjects.StringExtensions. ObjectExtensions adds
 * membership tests, text fallbacks, type tests and a bit test. ObjectExtension, in another
 * namespace, repeats the null tests for class-typed references.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.aldalin.brasalor.Commons.Helpers.Objects
{
    /// <summary>Parsing of texts: ParseX throws on a bad text, SafelyParseX gives null (or default) instead.</summary>
    public static class ParseExtensions
    {
        /// <summary>
        /// TryParseExact tries these formats in turn and the first one that fits wins. The first
        /// format matches the output of ToFullDateTimeString.
        /// </summary>
        private static readonly string[] DateTimeFormats =
        {
            "dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz", "dd.MM.yyyy HH:mm:ss,fff", "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm", "dd.MM.yyyy"
        };

        /// <summary>Parses the application's date forms (see ToFullDateTimeString) or any invariant form.</summary>
        public static DateTime ParseDateTime(this string value)
        {
            DateTime result;
            // Trim throws on a null text before either parse runs.
            if (DateTime.TryParseExact(value.Trim(), DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)) return result;
            // Reached only when no listed format fits; it throws FormatException when no invariant
            // form fits either.
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        public static DateTime ParseDateTime(this string value, string format)
        {
            return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
        }

        public static DateTime? SafelyParseDateTime(this string value, string format)
        {
            DateTime result;
            // Exact format with no trimming. A null text, or one with extra spaces, gives null.
            return DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : (DateTime?)null;
        }

        public static DateTimeOffset ParseDateTimeOffset(this string value, string format)
        {
            return DateTimeOffset.ParseExact(value, format, CultureInfo.InvariantCulture);
        }

        public static int ParseInt(this string value)
        {
            // Throws on null, on non-digits (FormatException) and on out-of-range text:
            // "2147483648" gives OverflowException.
            return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public static long ParseLong(this string value)
        {
            return long.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public static int? SafelyParseInt(this string value)
        {
            int result;
            // Out-of-range text gives null as well: "2147483648" yields null rather than an error.
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (int?)null;
        }

        public static long? SafelyParseLong(this string value)
        {
            long result;
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (long?)null;
        }

        public static decimal? SafelyParseDecimalExtended(this string value)
        {
            try
            {
                // A blank text gives null at once. Other unreadable text is turned into null by
                // the two catches below.
                return string.IsNullOrWhiteSpace(value) ? (decimal?)null : CommonObjects.StringExtensions.ParseDecimalExtended(value);
            }
            catch (FormatException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return null;
            }
        }

        public static byte? SafelyParseByte(this string value)
        {
            byte result;
            // "256" and "-1" are out of byte range and give null.
            return byte.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (byte?)null;
        }

        /// <summary>true/false (also 1/0, yes/no), or null for any other text.</summary>
        public static bool? SafelyParseBool(this string value)
        {
            // Accepts anything ToBooleanValueExtended accepts. The text is trimmed and compared
            // case-insensitively, so " TRUE " and "да" give true, while "2" gives null.
            return CommonObjects.StringExtensions.ToBooleanValueExtended(value);
        }

        /// <summary>A float written with ',' or '.' as separator, or null.</summary>
        public static float? SafelyParseFloatExtended(this string value)
        {
            // Reads through decimal, so "1 234,5" gives 1234.5f. Exponent text such as "1e5" gives
            // null, and so does text beyond decimal's range.
            var result = value.SafelyParseDecimalExtended();
            return result.HasValue ? (float)result.Value : (float?)null;
        }

        public static TEnum ParseEnum<TEnum>(this string value) where TEnum : struct
        {
            // Trimmed and case-insensitive. A numeric text such as "42" also parses, even when 42
            // is no named member.
            return (TEnum)Enum.Parse(typeof(TEnum), value.Trim(), true);
        }

        /// <summary>ParseEnum, or null for an empty or unknown text.</summary>
        public static TEnum? SafelyParseEnum<TEnum>(this string value) where TEnum : struct
        {
            TEnum result;
            // Null is checked first because Trim would throw. Numeric texts pass here too, so "42"
            // gives (TEnum)42, not null.
            return value != null && Enum.TryParse(value.Trim(), true, out result) ? result : (TEnum?)null;
        }

        /// <summary>ParseEnum, or null for an empty text.</summary>
        public static TEnum? ParseNullableEnum<TEnum>(this string value) where TEnum : struct
        {
            // Only a blank text gives null; an unknown name still throws from ParseEnum.
            return string.IsNullOrWhiteSpace(value) ? (TEnum?)null : value.ParseEnum<TEnum>();
        }
    }

    public static class ObjectExtensions
    {
        public static bool In<T>(this T value, params T[] values)
        {
            // A null list gives false, so NotIn gives true for it.
            return values != null && values.Contains(value);
        }

        public static bool In<T>(this T value, IEnumerable<T> values)
        {
            return values != null && values.Contains(value);
        }

        public static bool NotIn<T>(this T value, params T[] values)
        {
            return !value.In(values);
        }

        public static bool NotIn<T>(this T value, IEnumerable<T> values)
        {
            return !value.In(values);
        }

        /// <summary>The text, or the fallback when the text is empty.</summary>
        public static string IfEmpty(this string value, string fallback)
        {
            // Only null and "" fall back; "  " is kept as it is.
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>The transformed text when the text is not empty, else the text as it is.</summary>
        public static string IfNotEmpty(this string value, Func<string, string> transform)
        {
            return string.IsNullOrEmpty(value) ? value : transform(value);
        }

        /// <summary>The item at the index, or null past the end.</summary>
        public static string FetchItem(this string[] values, int index)
        {
            // A null array, a negative index and an index past the end all give null.
            return values != null && index >= 0 && index < values.Length ? values[index] : null;
        }

        public static bool IsInstanceOf(this object value, Type type)
        {
            // Also true for subclasses and implemented interfaces. Null is never an instance, so
            // IsNotInstanceOf(null) is true.
            return value != null && type.IsInstanceOfType(value);
        }

        public static bool IsNotInstanceOf(this object value, Type type)
        {
            return !value.IsInstanceOf(type);
        }

        /// <summary>The value followed by the items.</summary>
        public static IEnumerable<T> Concat<T>(this T value, IEnumerable<T> items)
        {
            // The value comes first and the items follow lazily; a null items sequence makes
            // Concat throw.
            return new[] { value }.Concat(items);
        }

        /// <summary>Whether bit number (from 0, the lowest) of the byte is set.</summary>
        public static bool Bit(this byte value, int number)
        {
            // Bits are counted from 0, so (byte)5 has bits 0 and 2 set. Numbers 8 to 31 always
            // give false for a byte.
            return (value & (1 << number)) != 0;
        }
    }
}

namespace com.aldalin.brasalor.Commons.Extensions.ObjectExtension
{
    /// <summary>Null tests of a typed reference (the same as Helpers.Objects' ones for object).</summary>
    public static class ObjectExtension
    {
        /// <summary>
        /// The class constraint limits these to reference types, so the null test needs no boxing.
        /// </summary>
        public static bool IsNull<T>(this T value) where T : class
        {
            return value == null;
        }

        public static bool IsNotNull<T>(this T value) where T : class
        {
            return value != null;
        }
    }
}
