/*
 * Converts between objects and "key=value" parameter strings. BasicKeyValueParser scans text by
 * hand and allows bracketed values that span separators. ParameterStringBuilder writes compiled
 * member values through DbConnectionStringBuilder, which quotes them as needed.
 * ParameterStringParser reads such a string back through DbConnectionStringBuilder, sets
 * properties resolved by MemberExpressions and converts each text to the property's type. Both
 * classes are set up with chained AddMemberMapping calls before Build or Parse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace com.aldalin.brasalor.Commons.ParameterStrings
{
    /// <summary>
    /// Reads "key=value" pairs from a settings text. A value that starts with the open bracket runs to the
    /// matching close bracket (brackets inside it are counted, a backslash-escaped one is not), so it may
    /// hold ';', '=' or line breaks; any other value runs to ';' or the end of the line.
    /// </summary>
    public class BasicKeyValueParser
    {
        /// <summary>
        /// Sets the comparer used for the result's keys and for the requested keys.
        /// </summary>
        private readonly bool caseSensitive;

        private readonly char keyValueSeparator;

        private readonly char openBracket;

        private readonly char closeBracket;

        public BasicKeyValueParser(bool caseSensitive = false, char keyValueSeparator = '=', char openBracket = '[', char closeBracket = ']')
        {
            this.caseSensitive = caseSensitive;
            this.keyValueSeparator = keyValueSeparator;
            this.openBracket = openBracket;
            this.closeBracket = closeBracket;
        }

        /// <summary>The pairs of the text; with keys given, only those keys.</summary>
        public Dictionary<string, string> Parse(string text, params string[] keys)
        {
            var comparer = caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            var result = new Dictionary<string, string>(comparer);
            text = text ?? string.Empty;
            var position = 0;
            while (position < text.Length)
            {
                while (position < text.Length && (char.IsWhiteSpace(text[position]) || text[position] == ';')) position++;
                // The key runs from here to the next separator, so a fragment without one joins
                // the next key: "a;b=1" gives key "a;b". Text after the last separator is ignored.
                var separator = text.IndexOf(keyValueSeparator, position);
                if (separator < 0) break;
                var key = text.Substring(position, separator - position).Trim();
                position = separator + 1;
                while (position < text.Length && (text[position] == ' ' || text[position] == '\t')) position++;
                string value;
                if (position < text.Length && text[position] == openBracket)
                {
                    // Depth rises to 1 on the opening bracket itself. "a=[x[y]z];b=1" gives a =
                    // "x[y]z" and b = "1".
                    var depth = 0;
                    var start = position + 1;
                    for (; position < text.Length; position++)
                    {
                        // The escaped character is skipped for counting, but the backslash stays
                        // in the value: "[a\]b]" gives "a\]b".
                        if (text[position] == '\\' && position + 1 < text.Length) { position++; continue; }
                        if (text[position] == openBracket) depth++;
                        else if (text[position] == closeBracket && --depth == 0) break;
                    }
                    // An unclosed bracket makes the value run to the end of the text. The
                    // increment then steps past the end, so the loop stops.
                    value = text.Substring(start, Math.Min(position, text.Length) - start);
                    position++;
                }
                else
                {
                    // A plain value ends at ';' or a line break and is trimmed.
                    var end = text.IndexOfAny(new[] { ';', '\r', '\n' }, position);
                    if (end < 0) end = text.Length;
                    value = text.Substring(position, end - position).Trim();
                    position = end;
                }
                // Empty keys are dropped, and a repeated key keeps its last value.
                if (key.Length > 0) result[key] = value;
            }
            if (keys == null || keys.Length == 0) return result;
            // Requested keys that the text lacks are left out, and duplicates collapse under the
            // comparer. Each key is spelled as the caller gave it: Parse("Port=5", "port") gives
            // {"port": "5"} when case-insensitive.
            return keys.Where(result.ContainsKey).Distinct(comparer).ToDictionary(x => x, x => result[x], comparer);
        }
    }

    /// <summary>Writes the mapped members of an object as a "Name=value;…" parameter string.</summary>
    public class ParameterStringBuilder<T>
    {
        private readonly List<KeyValuePair<string, Func<T, object>>> mappings = new List<KeyValuePair<string, Func<T, object>>>();

        public ParameterStringBuilder<T> AddMemberMapping(Expression<Func<T, object>> expression, string name)
        {
            // Compiled once here, not on each Build.
            mappings.Add(new KeyValuePair<string, Func<T, object>>(name, expression.Compile()));
            return this;
        }

        public string Build(T myObject)
        {
            var builder = new DbConnectionStringBuilder();
            foreach (var mapping in mappings)
            {
                var value = mapping.Value(myObject);
                // Null becomes an empty value, and the invariant culture writes 1.5 as "1.5" on
                // any machine. The builder quotes values that contain ';' or '='.
                builder[mapping.Key] = value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return builder.ConnectionString;
        }
    }

    internal static class MemberExpressions
    {
        /// <summary>
        /// Expressions over value-type properties are wrapped in a Convert to object, so that node
        /// is unwrapped first. Fields and method calls are rejected here, when the mapping is
        /// added.
        /// </summary>
        public static PropertyInfo GetProperty<T>(Expression<Func<T, object>> expression)
        {
            var body = expression.Body;
            var unary = body as UnaryExpression;
            if (unary != null) body = unary.Operand;
            var member = body as MemberExpression;
            var property = member == null ? null : member.Member as PropertyInfo;
            if (property == null) throw new ArgumentException("The expression must name a property: " + expression);
            return property;
        }
    }
}

namespace com.aldalin.brasalor.Commons.ParameterStrings.AttributeBased
{
    /// <summary>
    /// Makes an object from a "Name=value;…" parameter string: each mapped name sets its property, converted
    /// to the property's type; a name the string lacks or leaves empty takes its value from the defaults, if any.
    /// </summary>
    public class ParameterStringParser<T> where T : new()
    {
        private readonly List<KeyValuePair<string, PropertyInfo>> mappings = new List<KeyValuePair<string, PropertyInfo>>();

        /// <summary>Whether a name may go without value ("Name=" or absent, and no default): the property then keeps its value.</summary>
        public bool AcceptEmptyMemberValue { get; set; }

        public ParameterStringParser<T> AddMemberMapping(string name, Expression<Func<T, object>> expression)
        {
            mappings.Add(new KeyValuePair<string, PropertyInfo>(name, MemberExpressions.GetProperty(expression)));
            return this;
        }

        public T Parse(string connectionString, Dictionary<string, object> defaultValues)
        {
            // The string is parsed by this assignment, so a malformed one fails before any
            // property is set. The builder matches keys case-insensitively.
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString ?? string.Empty };
            var result = new T();
            foreach (var mapping in mappings)
            {
                object value;
                // A name present with empty text counts as absent and falls through to the
                // defaults.
                if (builder.TryGetValue(mapping.Key, out value) && Convert.ToString(value, CultureInfo.InvariantCulture).Length > 0)
                {
                    mapping.Value.SetValue(result, ConvertTo(Convert.ToString(value, CultureInfo.InvariantCulture), mapping.Value.PropertyType));
                }
                else if (defaultValues != null && defaultValues.TryGetValue(mapping.Key, out value))
                {
                    // String defaults are converted like parsed text. Other defaults are set as
                    // they are, so they must already be of the property's type.
                    mapping.Value.SetValue(result, value is string ? ConvertTo((string)value, mapping.Value.PropertyType) : value);
                }
                else if (!AcceptEmptyMemberValue)
                {
                    // Reached only when the name has no text, no default, and empty values are not
                    // accepted.
                    throw new FormatException("Не указано значение параметра " + mapping.Key);
                }
            }
            return result;
        }

        private static object ConvertTo(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(bool) || type == typeof(bool?))
            {
                // "1", "yes" and "true" (and the opposites) match in any case; other text goes to
                // the type converter.
                switch (text.Trim().ToLowerInvariant())
                {
                    case "1": case "yes": case "true": return true;
                    case "0": case "no": case "false": return false;
                }
            }
            // The invariant culture reads "1.5" as 1.5 whatever the machine's culture.
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text.Trim());
        }
    }
}
