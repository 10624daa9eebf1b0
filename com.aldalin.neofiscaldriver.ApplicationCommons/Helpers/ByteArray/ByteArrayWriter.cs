using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray
{
    /// <summary>
    /// Builds the bytes of a device command: integers of n bytes lowest byte first, BCD numbers highest
    /// digit pair first, texts in the writer's encoding (Windows-1251 unless given).
    /// </summary>
    public class ByteArrayWriter
    {
        protected virtual Encoding DEFAULT_ENCODING
        {
            get { return Encoding.GetEncoding(1251); }
        }

        private readonly MemoryStream stream = new MemoryStream();

        private readonly Encoding encoding;

        public Encoding Encoding
        {
            get { return encoding ?? DEFAULT_ENCODING; }
        }

        public ByteArrayWriter() : this(null)
        {
        }

        public ByteArrayWriter(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public ByteArrayWriter WriteByte(byte value)
        {
            stream.WriteByte(value);
            return this;
        }

        public ByteArrayWriter WriteByte(int value)
        {
            return WriteByte(unchecked((byte)value));
        }

        public ByteArrayWriter WriteBytes(IEnumerable<byte> values)
        {
            var bytes = values as byte[] ?? values.ToArray();
            stream.Write(bytes, 0, bytes.Length);
            return this;
        }

        public ByteArrayWriter WriteInt16(short value)
        {
            return WriteUInteger(unchecked((ushort)value), 2);
        }

        public ByteArrayWriter WriteUInt16(ushort value)
        {
            return WriteUInteger(value, 2);
        }

        public ByteArrayWriter WriteInt32(int value)
        {
            return WriteUInteger(unchecked((uint)value), 4);
        }

        public ByteArrayWriter WriteUInt32(uint value)
        {
            return WriteUInteger(value, 4);
        }

        /// <summary>The lowest size bytes of the value, lowest first.</summary>
        public ByteArrayWriter WriteUInteger(ulong value, int size)
        {
            for (var i = 0; i < size; i++) WriteByte((byte)(i < 8 ? value >> (8 * i) : 0));
            return this;
        }

        /// <summary>The value as size bytes of two decimal digits each, highest digits first (30 in 2 bytes: 00 30).</summary>
        public ByteArrayWriter WriteBCD(long value, int size)
        {
            if (value < 0) throw new ArgumentOutOfRangeException("value", value, "BCD holds no negative number");
            var bytes = new byte[size];
            for (var i = size - 1; i >= 0; i--)
            {
                bytes[i] = (byte)((value % 10) | ((value / 10 % 10) << 4));
                value /= 100;
            }
            if (value != 0) throw new ArgumentOutOfRangeException("value", "The value does not fit into " + size + " BCD bytes");
            return WriteBytes(bytes);
        }

        /// <summary>The flags as bits, the first one in the lowest bit of the first byte.</summary>
        public ByteArrayWriter WriteBitArray(params bool[] bits)
        {
            var bytes = new byte[(bits.Length + 7) / 8];
            new BitArray(bits).CopyTo(bytes, 0);
            return WriteBytes(bytes);
        }

        public ByteArrayWriter WriteText(string text)
        {
            return WriteBytes(Encoding.GetBytes(text ?? string.Empty));
        }

        public byte[] ToArray()
        {
            return stream.ToArray();
        }
    }
}
