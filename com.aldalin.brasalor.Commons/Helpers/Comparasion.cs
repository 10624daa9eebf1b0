/*
 * Inclusive range test for any comparable type: 5.IsBetween(5, 9) and 9.IsBetween(5, 9) are both
 * true.
 */
using System;

namespace com.aldalin.brasalor.Commons.Helpers.Comparasion
{
    public static class ComparableExtensions
    {
        /// <summary>Whether min &lt;= value &lt;= max.</summary>
        public static bool IsBetween<T>(this T value, T min, T max) where T : IComparable<T>
        {
            return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
        }
    }
}
