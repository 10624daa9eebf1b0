/*
 * Null-or-empty tests used across the helpers. The object overloads check the run-time type and
 * pass the value to the string, XmlDocument or sequence test; any other value counts as empty only
 * when null. Found and NotFound are these same tests under other names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace com.aldalin.brasalor.Commons.Helpers.Objects
{
    /// <summary>Null/empty tests: a string is empty when null or "", a sequence when null or without items.</summary>
    public static class IsEmptyExtensions
    {
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public static bool IsEmpty(this XmlDocument value)
        {
            return value == null || value.DocumentElement == null;
        }

        public static bool IsEmpty(this IEnumerable value)
        {
            // Any reads at most one item, so a long or lazy sequence is not walked to its end.
            return value == null || !value.Cast<object>().Any();
        }

        public static bool IsNotEmpty(this IEnumerable value)
        {
            return !value.IsEmpty();
        }

        /// <summary>
        /// XmlDocument is tested before IEnumerable because a document also enumerates its child
        /// nodes. A document that holds only a declaration has a child but no root element, so it
        /// counts as empty here.
        /// </summary>
        public static bool IsEmpty(this object value)
        {
            if (value is string) return ((string)value).IsEmpty();
            if (value is XmlDocument) return ((XmlDocument)value).IsEmpty();
            if (value is IEnumerable) return ((IEnumerable)value).IsEmpty();
            return value == null;
        }

        public static bool IsNotEmpty(this object value)
        {
            return !value.IsEmpty();
        }

        public static bool IsNull(this object value)
        {
            return value == null;
        }

        public static bool IsNotNull(this object value)
        {
            return value != null;
        }

        public static bool NotFound(this object value)
        {
            return value.IsEmpty();
        }

        public static bool Found(this object value)
        {
            return !value.IsEmpty();
        }
    }
}
