/*
 * Wraps over-long text in string rows to a width taken from the receipt itself, inserting HTML
 * line breaks. Other row kinds are left as they are.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill {
        internal static class BillContentNormalizer {
        public static BillContentParsedData NormalizeStringRows(this BillContentParsedData parsedData) {
            List<StringRow> rows = parsedData.Data.OfType<StringRow>().ToList();
            int maxRowLength = GetMaxRowLength( rows );

            foreach (var row in rows) {

                int currentMaxRowLength = maxRowLength;
                // TOTAL and SHTRIH_2 rows get half the width, so a width of 42 wraps them at 21
                // characters.
                if (row.StringType == BillMetadataType.TOTAL || row.StringType == BillMetadataType.SHTRIH_2)
                    currentMaxRowLength = maxRowLength / 2;

                row.Text = NormalizeText( row.Text, currentMaxRowLength );
            }

            return parsedData;
        }

        private static int GetMaxRowLength(List<StringRow> rows) {
            if (rows.IsEmpty()) {
                return 0;
            }
            // Prefers the longest row mentioning ИИН, ЗНМ or РНМ as the receipt width. Grouping by
            // length only yields the distinct lengths before the largest is taken.
            var fiscalItemLengthInfo = rows
                .Where( x => x.Text.ContainsAny( "ИИН", "ЗНМ", "РНМ" ) )
                .GroupBy( x => x.Text.Length )
                .Select( x => new { Length = x.Key } )
                .OrderByDescending( x => x.Length )
                .FirstOrDefault();

            if (fiscalItemLengthInfo != null) {
                return fiscalItemLengthInfo.Length;
            }

            // Without such rows, the longest string row sets the width.
            return rows
                .GroupBy( x => x.Text.Length )
                .Select( x => new { Length = x.Key } )
                .OrderByDescending( x => x.Length ).First().Length;
        }

        private static string NormalizeText(string text, int maxLength, string rowHTMLDelimiter = "<br/>") {
            // A width of 0 blanks the text. It occurs when every string row is empty or when a
            // width of 1 is halved.
            if (text.IsEmpty() || maxLength == 0) {
                return string.Empty;
            }
            if(text.Length <= maxLength)
                return text;

            var normalizedRows = Chunks( text, maxLength );
            return string.Join( rowHTMLDelimiter, normalizedRows );
        }

        private static IEnumerable<string> Chunks(string str, int maxLength) {
            // Produces fixed-size pieces with a shorter last one: 50 characters at width 21 give
            // 21, 21 and 8, joined with <br/>.
            for (int i = 0; i < str.Length; i += maxLength) {
                yield return str.Substring( i, System.Math.Min( maxLength, str.Length - i ) );
            }
        }
    }
}
