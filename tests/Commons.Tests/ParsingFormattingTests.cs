/*
 * Checks the string, date, byte and port-name extension helpers by their exact outputs. It covers
 * number and date parsing, formatting, word wrapping, byte padding and bit order. The Safely
 * variants give null where the plain ones throw.
 */
using System;
using System.Globalization;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using Xunit;

namespace Commons.Tests
{
    public class ParsingFormattingTests
    {
        [Fact]
        public void DecimalsParseWithCommaOrPointAndSpaces()
        {
            Assert.Equal(1234.5m, "1 234,50".ParseDecimalExtended());
            Assert.Equal(-0.25m, "-0.25".ParseDecimalExtended());
            // 10.125 to two places gives 10.13, so the midpoint rounds away from zero rather than
            // to even.
            Assert.Equal(10.13m, "10.125".ParseDecimalExtended(2));
            Assert.Throws<FormatException>(() => "12a".ParseDecimalExtended());
            Assert.Null("abc".SafelyParseDecimalExtended());
            Assert.Null("".SafelyParseDecimalExtended());
        }

        [Fact]
        public void FullDateTimeRoundTripsThroughParseDateTime()
        {
            var moment = new DateTime(2024, 3, 5, 14, 7, 9, 123, DateTimeKind.Local);
            // Only the start is compared because the text ends with the local offset, which
            // differs by machine. Parsing the text back must still give the same moment.
            var text = moment.ToFullDateTimeString();

            Assert.StartsWith("05.03.2024 14:07:09,123 GMT", text);
            Assert.Equal(moment, text.ParseDateTime());
            Assert.Equal(moment, text.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"));
            Assert.Equal(new DateTimeOffset(2024, 3, 5, 14, 7, 9, 123, TimeSpan.FromHours(6)),
                "05.03.2024 14:07:09,123 GMT+06:00".ParseDateTimeOffset("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz"));
            Assert.Null("31.02.2024 00:00:00".SafelyParseDateTime("dd.MM.yyyy HH:mm:ss"));
        }

        [Fact]
        public void FillWithFormatsAndTimeSpansCarryTheirSign()
        {
            Assert.Equal("Команда 0A: 2", "Команда {0:X2}: {1}".FillWith((byte)10, 2));
            Assert.Equal("+06:00", TimeSpanHelper.ToSignedShortTimeString(TimeSpan.FromHours(6)));
            // -210 minutes is three and a half hours back, so the sign is kept and hours and
            // minutes take two digits each.
            Assert.Equal("-03:30", TimeSpanHelper.ToSignedShortTimeString(TimeSpan.FromMinutes(-210)));
        }

        [Fact]
        public void WrapSmartToBreaksBetweenWordsAndCutsLongWords()
        {
            // At width 7, "one two" just fits and "three" starts a new line. The ten-letter word
            // is cut into seven letters and three.
            Assert.Equal("one two\nthree\nabcdefg\nhij", "one two three abcdefghij".WrapSmartTo(7));
            Assert.Equal("ab|cd", "ab cd".WrapSmartTo(3, "|", ' '));
        }

        [Fact]
        public void BytesAreCutOrPaddedAndBitsFollowByteOrder()
        {
            Assert.Equal(new byte[] { 1, 2, 0, 0 }, new byte[] { 1, 2 }.ExpandOrCollapse(4));
            Assert.Equal(new byte[] { 1, 2 }, new byte[] { 1, 2, 3 }.ExpandOrCollapse(2, 0));
            // The first byte is the lowest, so five bytes give 0x0504030201.
            Assert.Equal(0x0504030201UL, new byte[] { 1, 2, 3, 4, 5 }.ToUInt64());
            Assert.Equal((byte)0x80, ((byte)0x01).Reverse());
            Assert.Equal((byte)0x05, ((byte)0x05).ToBitArray().ToByte());
            // Index 2 holds the value 4, so bits count from the lowest.
            Assert.True(((byte)0x04).ToBitArray()[2]);
        }

        [Fact]
        public void PortNamesOrderByTheirNumbers()
        {
            // COM10 follows COM2 because the number after the prefix is compared, and a name
            // without the prefix comes last.
            Assert.Equal(new[] { "COM1", "COM2", "COM10", "LPT1" }, new[] { "COM10", "LPT1", "COM2", "COM1" }.OrderAsNumeric("COM").ToArray());
        }
    }
}
