using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Commons.Helpers.Collections.Generic
{
    public static class CollectionExtensions
    {
        public static TValue ValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            return dictionary != null && key != null && dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string ToString<T>(this IEnumerable<T> values, Func<T, string> selector, string separator = ", ")
        {
            return string.Join(separator, values.Select(selector));
        }

        public static string ToString(this IEnumerable<string> values, string separator)
        {
            return string.Join(separator, values);
        }

        /// <summary>The items that do not match the predicate.</summary>
        public static IEnumerable<T> Exclude<T>(this IEnumerable<T> values, Func<T, bool> predicate)
        {
            return values.Where(x => !predicate(x));
        }

        /// <summary>The items that match the predicate.</summary>
        public static IEnumerable<T> ThatHas<T>(this IEnumerable<T> values, Func<T, bool> predicate)
        {
            return values.Where(predicate);
        }

        public static bool HasDuplicates<T, TField>(this IEnumerable<T> values, Func<T, TField> selector)
        {
            return values.GroupBy(selector).Any(x => x.Count() > 1);
        }

        /// <summary>Whether the two hold different items (in any order).</summary>
        public static bool HasOtherData<T>(this IEnumerable<T> values, IEnumerable<T> others)
        {
            var first = values.ToList();
            var second = others.ToList();
            return first.Count != second.Count || first.Except(second).Any() || second.Except(first).Any();
        }

        /// <summary>The items that are not empty (null, or "" for texts), or whose selected value is not.</summary>
        public static IEnumerable<T> NotEmpty<T>(this IEnumerable<T> values)
        {
            return values.Where(x => !(x == null || (x is string && ((string)(object)x).Length == 0)));
        }

        public static IEnumerable<T> NotEmpty<T, TField>(this IEnumerable<T> values, Func<T, TField> selector)
        {
            return values.Where(x => !(selector(x) == null || (selector(x) is string && ((string)(object)selector(x)).Length == 0)));
        }

        public static void Each<T>(this IEnumerable<T> values, Action<T> action)
        {
            foreach (var value in values) action(value);
        }

        public static bool IsEqual(this byte[] bytes, byte[] others)
        {
            return bytes == others || (bytes != null && others != null && bytes.SequenceEqual(others));
        }

        /// <summary>Same items in the same order, compared by the comparer.</summary>
        public static bool IsEqual<T>(this IEnumerable<T> values, IEnumerable<T> others, IEqualityComparer<T> comparer)
        {
            return values == others || (values != null && others != null && values.SequenceEqual(others, comparer));
        }

        /// <summary>The texts joined into one line by spaces.</summary>
        public static string Inline(this string[] values)
        {
            return string.Join(" ", values ?? new string[0]);
        }

        /// <summary>The items without those equal to the value at the end.</summary>
        public static T[] TrimEnd<T>(this T[] values, T value)
        {
            var length = values.Length;
            while (length > 0 && EqualityComparer<T>.Default.Equals(values[length - 1], value)) length--;
            return values.Take(length).ToArray();
        }

        /// <summary>The items in consecutive parts of the size at most, in their order.</summary>
        public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> values, int size)
        {
            var items = values.ToList();
            for (var index = 0; index < items.Count; index += size)
                yield return items.Skip(index).Take(size).ToList();
        }
    }
}

namespace com.aldalin.brasalor.Commons.Helpers.Collections
{
    public static class EnumerableExtensions
    {
        public static bool DoesNotHasMoreThan<T>(this IEnumerable<T> values, int count)
        {
            return values.Count() <= count;
        }
    }
}
