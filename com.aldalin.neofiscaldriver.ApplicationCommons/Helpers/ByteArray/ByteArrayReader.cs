/*
 * Decodes a device reply front to back: every read starts at Position and advances it by the bytes
 * consumed, and nothing can move it back. Integers are read as unsigned little-endian values of a
 * caller-given width and then narrowed to the requested type. Texts use the given encoding or,
 * when none is given, Windows-1251. A null source is read as an empty array.
 */
using System;
using System.IO;
using System.Text;

namespace com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray
{
    /// <summary>
    /// Reads a device reply from its start: integers of n bytes lowest byte first, texts in the reader's
    /// encoding. Reading past the end throws EndOfStreamException.
    /// </summary>
    public class ByteArrayReader
    {
        protected virtual Encoding DEFAULT_ENCODING
        {
            get { return Encoding.GetEncoding(1251); }
        }

        private readonly byte[] source;

        private readonly Encoding encoding;

        public Encoding Encoding
        {
            get { return encoding ?? DEFAULT_ENCODING; }
        }

        /// <summary>Index of the next byte to read.</summary>
        public int Position { get; private set; }

        public int Length
        {
            get { return source.Length; }
        }

        public bool HasDataToRead
        {
            get { return Position < source.Length; }
        }

        public ByteArrayReader(byte[] source) : this(null, source)
        {
        }

        public ByteArrayReader(Encoding encoding, byte[] source)
        {
            this.encoding = encoding;
            this.source = source ?? new byte[0];
        }

        public byte ReadByte()
        {
            if (!HasDataToRead) throw new EndOfStreamException("Нет данных для чтения");
            return source[Position++];
        }

        public byte[] ReadBytes(int count)
        {
            // A negative count is rejected as well, and on failure Position stays where it was.
            if (count < 0 || Position + count > source.Length)
                throw new EndOfStreamException(string.Format("Нет данных для чтения: запрошено {0} байт, осталось {1}", count, source.Length - Position));
            var result = new byte[count];
            Array.Copy(source, Position, result, 0, count);
            Position += count;
            return result;
        }

        public byte[] ReadBytesToEnd()
        {
            // At the end this returns an empty array instead of throwing.
            return ReadBytes(source.Length - Position);
        }

        /// <summary>An unsigned integer of size bytes (at most 8), lowest byte first.</summary>
        public ulong ReadUInt64(int size)
        {
            var bytes = ReadBytes(size);
            ulong result = 0;
            // Bytes 34 12 with size 2 give 0x1234 = 4660. Beyond 8 bytes the extra high bytes are
            // consumed but ignored, and size 0 gives 0.
            for (var i = Math.Min(size, 8) - 1; i >= 0; i--) result = (result << 8) | bytes[i];
            return result;
        }

        public short ReadInt16(int size)
        {
            // No sign extension is done: with size 1, byte FF reads as 255, not -1; only FF FF
            // with size 2 becomes -1.
            return unchecked((short)ReadUInt64(size));
        }

        public ushort ReadUInt16(int size)
        {
            return unchecked((ushort)ReadUInt64(size));
        }

        public int ReadInt32(int size)
        {
            return unchecked((int)ReadUInt64(size));
        }

        public string ReadText(int count)
        {
            return Encoding.GetString(ReadBytes(count));
        }

        public string ReadTextToEnd()
        {
            return Encoding.GetString(ReadBytesToEnd());
        }
    }
}
