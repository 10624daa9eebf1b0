using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace com.aldalin.neofiscaldriver.ApplicationCommons.Helpers
{
    /// <summary>A list made by its initializer on first enumeration and kept (e.g. the items of a combo box).</summary>
    public class EnumerationCache<T> : IEnumerable<T>
    {
        private readonly Lazy<List<T>> values;

        public EnumerationCache(Func<IEnumerable<T>> initializer)
        {
            values = new Lazy<List<T>>(() => (initializer() ?? Enumerable.Empty<T>()).ToList());
        }

        public IEnumerator<T> GetEnumerator()
        {
            return values.Value.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class StringArrayExtensions
    {
        /// <summary>
        /// Names made of the prefix and a number (e.g. COM1, COM10) in the order of their numbers; other
        /// names follow in text order.
        /// </summary>
        public static IEnumerable<string> OrderAsNumeric(this IEnumerable<string> values, string prefix)
        {
            var pattern = new Regex("^" + Regex.Escape(prefix) + "(\\d+)$", RegexOptions.IgnoreCase);
            return values
                .Select(x => new { Value = x, Match = pattern.Match(x ?? string.Empty) })
                .OrderBy(x => x.Match.Success ? 0 : 1)
                .ThenBy(x => x.Match.Success ? long.Parse(x.Match.Groups[1].Value) : 0)
                .ThenBy(x => x.Value, StringComparer.Ordinal)
                .Select(x => x.Value);
        }
    }
}
