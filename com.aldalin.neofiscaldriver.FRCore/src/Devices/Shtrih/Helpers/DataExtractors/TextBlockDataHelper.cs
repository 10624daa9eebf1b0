/*
 * Converts an object to and from a string of the form "[f1|f2|...]rest". Decoding splits the
 * leading bracketed block on '|' and turns record separators (0x1E) in the rest into newlines;
 * encoding reverses this. Empty strings become null in both directions, and encoding leaves out
 * the block when the encoded fields come out empty.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors
{
    public static class TextBlockDataHelper
    {
        public const string RECORD_SEPARATOR = "\x1E";

        public static T DecodeFromString<T>(string source, Func<string[], string, T> dataDecodingFunction) where T : class
        {
            var textDataParser = new MarkedTextParser(MarkedTextParser.TextPosition.Starts, "[", "]");
            // Without a leading "[...]" block, the whole source is treated as the remainder and
            // there are no fields.
            var parsingResult = textDataParser.Parse(source) ?? new MarkedTextParser.ParsingResult { MarkedText = String.Empty, RemainText = source ?? String.Empty };

            var markedBlockData = parsingResult.MarkedText.Replace(RECORD_SEPARATOR, String.Empty);
            // Separators at either end are dropped and inner ones become newlines, so separator,
            // "a", separator, "b" decodes to "a" and "b" on two lines.
            var remainBlockData = parsingResult.RemainText.Trim(RECORD_SEPARATOR.ToCharArray()).Replace(RECORD_SEPARATOR, Environment.NewLine);

            // An empty block yields an empty field array rather than an array holding one null
            // field.
            return dataDecodingFunction(NormalizeData(markedBlockData != String.Empty ? markedBlockData.Split("|") : new String[0]), NormalizeData(remainBlockData));
        }

        public static string EncodeToString<T>(T source, Func<T, string[]> markedBlockDataEncodingFunction, Func<T, string> remainTextEncodingFunction)
        {
            var markedBlockData = (NormalizeData(markedBlockDataEncodingFunction(source))).TrimEnd(null).ToString(x => x, "|"); 
            var remainTextData = remainTextEncodingFunction(source) ?? String.Empty;

            var encodedRemainTextData = remainTextData.Replace(Environment.NewLine, RECORD_SEPARATOR);

            return markedBlockData.IsNotEmpty() ? "[{0}]{1}".FillWith(markedBlockData, encodedRemainTextData) : encodedRemainTextData;
        }

        private static String[] NormalizeData(String[] source)
        {
            return source.Select(NormalizeData).ToArray();
        }

        private static String NormalizeData(String source)
        {
            return source == String.Empty ? null : source;
        }

    }

}
