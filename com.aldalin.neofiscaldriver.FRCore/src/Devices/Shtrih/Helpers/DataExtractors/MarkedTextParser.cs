/*
 * Cuts one marked fragment out of a string. It finds the first start marker, then the first end
 * marker after it, ignoring case under the invariant culture for both. It returns the text between
 * the markers and the source with the whole fragment removed. A position constraint can require
 * the start marker at index 0 or the end marker at the very end of the string. A missing marker or
 * a failed constraint gives null.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors
{
    public class MarkedTextParser
    {
        public TextPosition PositionConstraint { get; }

        public string StartMarker { get; }

        public string EndMarker { get; }

        public MarkedTextParser(TextPosition positionConstraint, string startMarker, string endMarker)
        {
            PositionConstraint = positionConstraint;
            StartMarker = startMarker;
            EndMarker = endMarker;
        }

        public ParsingResult Parse(string source)
        {
            var indexOfStartMarker = source.IndexOf(StartMarker, StringComparison.InvariantCultureIgnoreCase);
            
            if (indexOfStartMarker == -1)
                return null;

            if (PositionConstraint == TextPosition.Starts)
            {
                if (indexOfStartMarker != 0)
                    return null;
            }

            // Searching from just past the start marker stops the end marker from matching any of
            // the start marker's characters.
            var indexOfEndMarker = source.IndexOf(EndMarker, (indexOfStartMarker + StartMarker.Length), StringComparison.InvariantCultureIgnoreCase);

            if (indexOfEndMarker == -1)
                return null;

            if (PositionConstraint == TextPosition.Ends)
            {
                // Only the first end marker after the start counts, so "[a]b]" fails Ends even
                // though it ends with "]".
                if (indexOfEndMarker != source.Length - EndMarker.Length)
                    return null;
            }

            // For "[a|b]rest" with markers "[" and "]": start is 0 and end is 4, so the fragment
            // is "[a|b]", the marked text is "a|b" and the remainder is "" + "rest".
            var markedFragment = source.Substring(indexOfStartMarker, indexOfEndMarker - indexOfStartMarker + EndMarker.Length);
            var markedText = markedFragment.Substring(StartMarker.Length, markedFragment.Length - StartMarker.Length - EndMarker.Length);

            var remainLeftText = source.Substring(0, indexOfStartMarker);
            var remainRightText = source.Substring(indexOfEndMarker + EndMarker.Length);
            var remainText = remainLeftText + remainRightText;

            return new ParsingResult { MarkedText = markedText, RemainText = remainText };
        }

        public class ParsingResult
        {
            public string MarkedText { get; set; }

            public string RemainText { get; set; }
        }

        public enum TextPosition
        {
            Starts,
            Middle,
            Ends,
        }
    }
}
