using System;
using System.Collections.Generic;

namespace com.aldalin.brasalor.Commons.Helpers
{
    /// <summary>
    /// One printed line of a fixed width made of a left, a centred and a right part; the gaps are filled
    /// with the placeholder character. Parts that do not fit into one line are wrapped onto further lines
    /// ("\n" between them) when wrap is on, else the line is cut at the width.
    /// </summary>
    public class AlignableString
    {
        private readonly int length;

        private readonly bool wrap;

        private char placeholder;

        private string left = string.Empty;

        private string center = string.Empty;

        private string right = string.Empty;

        public AlignableString(int length, char placeholder = ' ', bool wrap = true)
        {
            this.length = length;
            this.placeholder = placeholder;
            this.wrap = wrap;
        }

        public AlignableString Placeholder(char value)
        {
            placeholder = value;
            return this;
        }

        public AlignableString Left(string text)
        {
            left = text ?? string.Empty;
            return this;
        }

        public AlignableString Center(string text)
        {
            center = text ?? string.Empty;
            return this;
        }

        public AlignableString Right(string text)
        {
            right = text ?? string.Empty;
            return this;
        }

        public AlignableString Right(string format, params object[] args)
        {
            return Right(string.Format(format, args));
        }

        public override string ToString()
        {
            var line = Compose(left, center, right);
            if (line != null) return line;
            if (!wrap) return (left + center + right).Substring(0, length);

            var lines = new List<string>();
            var parts = new[] { left, center, right };
            for (var index = 0; index < parts.Length; index++)
            {
                var part = parts[index];
                for (var i = 0; i < part.Length; i += length)
                {
                    var piece = part.Substring(i, Math.Min(length, part.Length - i));
                    lines.Add(index == 0 ? Compose(piece, "", "") : index == 1 ? Compose("", piece, "") : Compose("", "", piece));
                }
            }
            return string.Join("\n", lines);
        }

        public static explicit operator string(AlignableString source)
        {
            return source.ToString();
        }

        /// <summary>The parts in one line of the width, or null when they do not fit.</summary>
        private string Compose(string leftPart, string centerPart, string rightPart)
        {
            var free = length - leftPart.Length - centerPart.Length - rightPart.Length;
            if (free < 0) return null;
            if (centerPart.Length == 0) return leftPart + new string(placeholder, free) + rightPart;

            var centerStart = (length - centerPart.Length) / 2;
            if (centerStart < leftPart.Length) centerStart = leftPart.Length;
            if (centerStart + centerPart.Length > length - rightPart.Length) centerStart = length - rightPart.Length - centerPart.Length;
            return leftPart + new string(placeholder, centerStart - leftPart.Length) + centerPart
                   + new string(placeholder, length - rightPart.Length - centerStart - centerPart.Length) + rightPart;
        }
    }
}
