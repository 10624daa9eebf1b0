/*
 * Checks the byte writer and reader against exact byte sequences. The writer chains its calls and
 * ToArray gives everything written so far. The reader walks the buffer from its start, and each
 * read moves past the bytes it consumed.
 */
using System.IO;
using System.Text;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using Xunit;

namespace Commons.Tests
{
    public class ByteArrayTests
    {
        [Fact]
        public void WriterPutsIntegersLowestByteFirstInTheirSizes()
        {
            var bytes = new ByteArrayWriter()
                .WriteByte(0x1F)
                .WriteInt16(-2)
                .WriteUInt16(0x1234)
                .WriteInt32(-1)
                .WriteUInteger(0x0102030405UL, 5)
                .ToArray();

            // -2 as Int16 is 0xFFFE, written FE FF. 0x1234 becomes 34 12. 0x0102030405 in five
            // bytes becomes 05 04 03 02 01, lowest byte first.
            Assert.Equal(new byte[] { 0x1F, 0xFE, 0xFF, 0x34, 0x12, 0xFF, 0xFF, 0xFF, 0xFF, 0x05, 0x04, 0x03, 0x02, 0x01 }, bytes);
        }

        [Fact]
        public void WriterPutsBcdHighestDigitsFirstAndRejectsWhatDoesNotFit()
        {
            // 30 fills two bytes as 00 30, with the leading zeros first. 100 has three digits and
            // one byte holds only two, so it is refused.
            Assert.Equal(new byte[] { 0x00, 0x30 }, new ByteArrayWriter().WriteBCD(30, 2).ToArray());
            Assert.Equal(new byte[] { 0x00, 0x12, 0x34, 0x56 }, new ByteArrayWriter().WriteBCD(123456, 4).ToArray());
            Assert.Throws<System.ArgumentOutOfRangeException>(() => new ByteArrayWriter().WriteBCD(100, 1));
        }

        [Fact]
        public void WriterPacksFlagsAndWritesTextInItsEncoding()
        {
            // Flag i sets bit i mod 8 of byte i / 8. Flags 0 and 2 make 0x05, and flag 8 makes the
            // second byte 0x01.
            Assert.Equal(new byte[] { 0x05, 0x01 }, new ByteArrayWriter().WriteBitArray(true, false, true, false, false, false, false, false, true).ToArray());
            Assert.Equal(new byte[] { 0xCF, 0xF0 }, new ByteArrayWriter().WriteText("Пр").ToArray());
        }

        [Fact]
        public void ReaderReadsWhatTheWriterWroteAndStopsAtTheEnd()
        {
            var source = new ByteArrayWriter(Encoding.ASCII).WriteByte(7).WriteInt16(-300).WriteUInteger(0xABCDEF, 3).WriteInt32(-5).WriteText("OK").ToArray();
            var reader = new ByteArrayReader(Encoding.ASCII, source);

            Assert.Equal(7, reader.ReadByte());
            // -300 is 0xFED4, written as D4 FE and read back from its two bytes.
            Assert.Equal(-300, reader.ReadInt16(2));
            Assert.Equal(0xABCDEFUL, reader.ReadUInt64(3));
            Assert.Equal(-5, reader.ReadInt32(4));
            Assert.True(reader.HasDataToRead);
            Assert.Equal("OK", reader.ReadTextToEnd());
            Assert.False(reader.HasDataToRead);
            // Reading past the end throws, and so does asking for more bytes than are left.
            Assert.Throws<EndOfStreamException>(() => reader.ReadByte());
            Assert.Throws<EndOfStreamException>(() => new ByteArrayReader(new byte[] { 1 }).ReadBytes(2));
        }
    }
}
