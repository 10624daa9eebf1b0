using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace com.aldalin.brasalor.Commons.Helpers.CommonObjects
{
    public static class StringExtensions
    {
        /// <summary>string.Format of this text with the arguments.</summary>
        public static string FillWith(this string format, params object[] args)
        {
            return string.Format(format, args ?? new object[] { null });
        }

        public static byte[] GetBytes(this string value, Encoding encoding)
        {
            return encoding.GetBytes(value ?? string.Empty);
        }

        /// <summary>The text followed by the line and a line break.</summary>
        public static string AddLine(this string value, string line)
        {
            return value + line + Environment.NewLine;
        }

        /// <summary>The parts of the text between the separators.</summary>
        public static string[] Split(this string value, string separator, StringSplitOptions options = StringSplitOptions.None)
        {
            return value.Split(new[] { separator }, options);
        }

        /// <summary>The text in pieces of length characters (the last may be shorter).</summary>
        public static IEnumerable<string> Split(this string value, int length)
        {
            if (string.IsNullOrEmpty(value)) yield return value ?? string.Empty;
            else
                for (var i = 0; i < value.Length; i += length)
                    yield return value.Substring(i, Math.Min(length, value.Length - i));
        }

        /// <summary>The text without any occurrence of the part.</summary>
        public static string Remove(this string value, string part)
        {
            return value == null || string.IsNullOrEmpty(part) ? value : value.Replace(part, string.Empty);
        }

        /// <summary>The text cut to at most length characters; a cut text ends with the ellipsis.</summary>
        public static string Truncate(this string value, int length, string ellipsis = null)
        {
            if (value == null || value.Length <= length) return value;
            ellipsis = ellipsis ?? string.Empty;
            return length > ellipsis.Length ? value.Substring(0, length - ellipsis.Length) + ellipsis : value.Substring(0, length);
        }

        /// <summary>The text without the characters of the category.</summary>
        public static string Exclude(this string value, UnicodeCategory category)
        {
            if (value == null) return null;
            return new string(value.Where(x => char.GetUnicodeCategory(x) != category).ToArray());
        }

        /// <summary>
        /// Wraps the text to lines of at most width characters, breaking between words (at wordSeparator)
        /// where it can, and joins the lines with lineSeparator. Line breaks of the text are kept.
        /// </summary>
        public static string WrapSmartTo(this string value, int width, string lineSeparator = "\n", char wordSeparator = ' ')
        {
            if (value == null) return null;
            var lines = new List<string>();
            foreach (var paragraph in value.Replace("\r\n", "\n").Split('\n'))
            {
                var rest = paragraph;
                while (rest.Length > width && width > 0)
                {
                    var cut = rest.LastIndexOf(wordSeparator, width);
                    if (cut <= 0)
                    {
                        lines.Add(rest.Substring(0, width));
                        rest = rest.Substring(width);
                    }
                    else
                    {
                        lines.Add(rest.Substring(0, cut).TrimEnd(wordSeparator));
                        rest = rest.Substring(cut + 1);
                    }
                }
                lines.Add(rest);
            }
            return string.Join(lineSeparator, lines);
        }

        /// <summary>The text centred in a line of the given width, padded with the placeholder.</summary>
        public static string AlignCenter(this string value, int width, char placeholder = ' ')
        {
            value = value ?? string.Empty;
            if (value.Length >= width) return value;
            var left = (width - value.Length) / 2;
            return new string(placeholder, left) + value + new string(placeholder, width - value.Length - left);
        }

        public static bool ContainsAny(this string value, params string[] parts)
        {
            return value != null && parts.Any(x => x != null && value.Contains(x));
        }

        /// <summary>Turns the escaped line breaks "\r" and "\n" of a stored text into real ones.</summary>
        public static string DecodeLineBreaks(this string value)
        {
            return value == null ? null : value.Replace("\\r", "\r").Replace("\\n", "\n");
        }

        public static bool IsJsonObject(this string value)
        {
            if (string.IsNullOrWhiteSpace(value) || !value.TrimStart().StartsWith("{")) return false;
            try
            {
                return JToken.Parse(value) is JObject;
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return false;
            }
        }

        /// <summary>Parses a decimal written with ',' or '.' as separator, spaces allowed (e.g. "1 234,50").</summary>
        public static decimal ParseDecimalExtended(this string value)
        {
            if (value == null) throw new FormatException("Пустое значение не является числом");
            var normalized = new string(value.Where(x => !char.IsWhiteSpace(x)).ToArray()).Replace(',', '.');
            return decimal.Parse(normalized, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>ParseDecimalExtended rounded to the given number of decimals.</summary>
        public static decimal ParseDecimalExtended(this string value, int decimals)
        {
            return Math.Round(value.ParseDecimalExtended(), decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>true/false, 1/0, yes/no, да/нет; anything else gives null.</summary>
        public static bool? ToBooleanValueExtended(this string value)
        {
            switch ((value ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "true":
                case "1":
                case "yes":
                case "y":
                case "да":
                    return true;
                case "false":
                case "0":
                case "no":
                case "n":
                case "нет":
                    return false;
                default:
                    return null;
            }
        }

        public static bool ParseBooleanExtended(this string value)
        {
            var result = value.ToBooleanValueExtended();
            if (result == null) throw new FormatException("Значение '{0}' не является логическим".FillWith(value));
            return result.Value;
        }
    }

    public static class DecimalExtensions
    {
        public static decimal ToRounded(this decimal value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }
    }

    public static class TimeSpanHelper
    {
        /// <summary>"+hh:mm" or "-hh:mm".</summary>
        public static string ToSignedShortTimeString(TimeSpan value)
        {
            return (value < TimeSpan.Zero ? "-" : "+") + value.Duration().ToString(@"hh\:mm", CultureInfo.InvariantCulture);
        }
    }

    public static class Chars
    {
        public static bool IsBasicLatin(char value)
        {
            return value <= '\u007F';
        }
    }

    /// <summary>The application's date and time formats, chosen by name in ToString(x => x.NAME).</summary>
    public sealed class DateTimeFormats
    {
        internal static readonly DateTimeFormats Instance = new DateTimeFormats();

        /// <summary>"dd.MM.yyyy HH:mm".</summary>
        public string SHORT
        {
            get { return "dd.MM.yyyy HH:mm"; }
        }

        /// <summary>"dd.MM.yyyy HH:mm" followed by the offset from UTC ("+06:00").</summary>
        public string SHORT_WITH_OFFSET
        {
            get { return "dd.MM.yyyy HH:mm zzz"; }
        }

        public string FULL
        {
            get { return DateTimeExtensions.FULL_DATE_TIME_FORMAT; }
        }
    }

    public static class DateTimeExtensions
    {
        /// <summary>The value in the format the selector picks among the application's formats.</summary>
        public static string ToString(this DateTimeOffset value, Func<DateTimeFormats, string> formatSelector)
        {
            return value.ToString(formatSelector(DateTimeFormats.Instance), CultureInfo.InvariantCulture);
        }

        public const string FULL_DATE_TIME_FORMAT = "dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz";

        public static string ToFullDateTimeString(this DateTime value)
        {
            return value.ToString(FULL_DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
        }

        public static string ToDateTimeString(this DateTime value)
        {
            return value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static string ToShortDateTimeString(this DateTime value)
        {
            return value.ToString(DateTimeFormats.Instance.SHORT, CultureInfo.InvariantCulture);
        }

        public static string ToInvariantString(this DateTime value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string ToStringInvariant(this DateTimeOffset value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string ToStringInvariant(this int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static bool IsBetween(this DateTime value, DateTime from, DateTime to)
        {
            return value >= from && value <= to;
        }
    }

    public static class StringReplaceExtensions
    {
        /// <summary>
        /// Puts the value in place of each occurrence of the placeholder and keeps the width of the line:
        /// a shorter value is padded on the left with the fill character, a longer one takes up the fill
        /// characters that stand right before the placeholder.
        /// </summary>
        public static string ReplacePlaceholder(this string text, string placeholder, string value, char fill)
        {
            if (text == null || placeholder.IsEmptyText()) return text;
            value = value ?? string.Empty;
            var index = text.IndexOf(placeholder, StringComparison.Ordinal);
            while (index >= 0)
            {
                var start = index;
                var replacement = value;
                if (value.Length < placeholder.Length)
                {
                    replacement = new string(fill, placeholder.Length - value.Length) + value;
                }
                else
                {
                    var excess = value.Length - placeholder.Length;
                    while (excess > 0 && start > 0 && text[start - 1] == fill)
                    {
                        start--;
                        excess--;
                    }
                }
                text = text.Substring(0, start) + replacement + text.Substring(index + placeholder.Length);
                index = text.IndexOf(placeholder, start + replacement.Length, StringComparison.Ordinal);
            }
            return text;
        }

        private static bool IsEmptyText(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
