/*
 * Fills document-number and sync-mark placeholders into receipt text through string extension
 * methods. Each one goes through `ReplacePlaceholder`, which calls the shared replacement routine
 * only when the placeholder actually occurs and otherwise returns the source unchanged.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.FSCCommons.Classes.Placeholders;

namespace com.aldalin.brasalor.FSCCommons.Classes.Helpers
{
    public static class BillContentPlaceholderHelper
    {
        /// <summary>
        /// Placeholder tags are delimited by square brackets.
        /// </summary>
        public const string PlaceHolderTagBeginSymbol = "[";
        public const string PlaceHolderTagEndSymbol = "]";
        
        public static string AssignOfdDocumentNumber(this string source, string value)
        {
            return source.ReplacePlaceholder(BillContentPlaceholders.OFD_DN.Placeholder, value);
        }

        public static string AssignDocumentNumber(this string source, string value)
        {
            return source.ReplacePlaceholder(BillContentPlaceholders.DN.Placeholder, value);
        }

        public static string AssignIsSyncMark(this string source, string value)
        {
            return source.ReplacePlaceholder(BillContentPlaceholders.IS_SYNC.Placeholder, value);
        }

        public static string ReplacePlaceholder(this string source, string placeholder, string value)
        {
            // The space character is passed to the shared replacement routine together with the
            // value. A source without the placeholder is returned as the same instance.
            return source.Contains(placeholder) ? StringReplaceExtensions.ReplacePlaceholder(source, placeholder, value, ' ') : source;
        }
    }
}
