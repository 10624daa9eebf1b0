/*
 * Checks fixed-width line building and placeholder replacement by exact strings.
 */
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using Xunit;

namespace Commons.Tests
{
    public class PrintLineTests
    {
        [Fact]
        public void AlignedLinesKeepTheWidthAndWrapWhatDoesNotFit()
        {
            // The left and right parts take 4 plus 6 characters, leaving 6 spaces between them in
            // the width of 16.
            Assert.Equal("ИТОГ      =10.00", (string)new AlignableString(16, ' ', true).Left("ИТОГ").Right("=10.00"));
            Assert.Equal("===[ЧЕК]===", new AlignableString(11).Placeholder('=').Center("[ЧЕК]").ToString());
            // With wrapping on, the 10 letters spill onto a padded second line and the right part
            // goes to a line of its own. With wrapping off, the line is cut at 8 and the right
            // part is dropped.
            Assert.Equal("ABCDEFGH\nIJ      \n      #1", new AlignableString(8, ' ', true).Left("ABCDEFGHIJ").Right("#1").ToString());
            Assert.Equal("ABCDEFGH", new AlignableString(8, ' ', false).Left("ABCDEFGHIJ").Right("#1").ToString());
        }

        [Fact]
        public void PlaceholderIsReplacedKeepingTheLineWidth()
        {
            // The value takes the placeholder's place right-aligned, and the spaces before the
            // placeholder are used as room, so the line stays 14 characters.
            Assert.Equal("ФП:         12", "ФП:   [OFD_DN]".ReplacePlaceholder("[OFD_DN]", "12", ' '));
            Assert.Equal("ФП: 1234567890", "ФП:   [OFD_DN]".ReplacePlaceholder("[OFD_DN]", "1234567890", ' '));
            Assert.Equal("no mark", "no mark".ReplacePlaceholder("[DN]", "5", ' '));
        }
    }
}
