using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace com.aldalin.brasalor.Commons.Helpers
{
    /// <summary>
    /// Bits and bytes. Bit i of a BitArray is bit (i % 8), counted from the lowest, of byte i / 8;
    /// integers become bytes lowest byte first.
    /// </summary>
    public static class BinaryHelper
    {
        public static BitArray ToBitArray(this byte value)
        {
            return new BitArray(new[] { value });
        }

        public static byte ToByte(this BitArray bits)
        {
            return bits.ToBytes().FirstOrDefault();
        }

        public static byte[] ToBytes(this BitArray bits)
        {
            var bytes = new byte[(bits.Count + 7) / 8];
            bits.CopyTo(bytes, 0);
            return bytes;
        }

        public static byte[] ToBytes(this IEnumerable<bool> bits)
        {
            return new BitArray(bits.ToArray()).ToBytes();
        }

        public static byte[] ToBytes(this ushort value)
        {
            return new[] { (byte)value, (byte)(value >> 8) };
        }

        public static byte[] ToBytes(this int value)
        {
            return ((ulong)(uint)value).ToBytes().Take(4).ToArray();
        }

        public static byte[] ToBytes(this ulong value)
        {
            var bytes = new byte[8];
            for (var i = 0; i < bytes.Length; i++) bytes[i] = (byte)(value >> (8 * i));
            return bytes;
        }

        /// <summary>The bits in reverse order.</summary>
        public static BitArray Reverse(this BitArray bits)
        {
            var result = new BitArray(bits.Count);
            for (var i = 0; i < bits.Count; i++) result[i] = bits[bits.Count - 1 - i];
            return result;
        }

        /// <summary>Index of the first bit of the value, or -1.</summary>
        public static int IndexOf(this BitArray bits, bool value)
        {
            for (var i = 0; i < bits.Count; i++)
                if (bits[i] == value) return i;
            return -1;
        }
    }

    public static class ByteHelper
    {
        /// <summary>The byte with its bits in reverse order (bit 0 becomes bit 7).</summary>
        public static byte Reverse(this byte value)
        {
            var result = 0;
            for (var i = 0; i < 8; i++)
                if ((value & (1 << i)) != 0) result |= 1 << (7 - i);
            return (byte)result;
        }
    }

    public static class ByteArrayExtensions
    {
        /// <summary>The unsigned integer the bytes hold, lowest byte first (at most 8 bytes).</summary>
        public static ulong ToUInt64(this byte[] bytes)
        {
            ulong result = 0;
            for (var i = Math.Min(bytes.Length, 8) - 1; i >= 0; i--) result = (result << 8) | bytes[i];
            return result;
        }

        /// <summary>The 16-bit unsigned integer of the first two bytes, lowest byte first.</summary>
        public static ushort ToUInt16(this byte[] bytes)
        {
            return (ushort)(bytes[0] | (bytes[1] << 8));
        }

        /// <summary>The 16-bit unsigned integer of the two bytes from the index, lowest byte first.</summary>
        public static ushort ToUInt16(this byte[] bytes, int startIndex)
        {
            return (ushort)(bytes[startIndex] | (bytes[startIndex + 1] << 8));
        }

        public static string GetString(this byte[] bytes, Encoding encoding)
        {
            return encoding.GetString(bytes);
        }

        /// <summary>The bytes cut or padded with the filler to exactly length bytes.</summary>
        public static byte[] ExpandOrCollapse(this IEnumerable<byte> bytes, int length, int filler = 0)
        {
            var result = Enumerable.Repeat((byte)filler, length).ToArray();
            var source = bytes.Take(length).ToArray();
            Array.Copy(source, result, source.Length);
            return result;
        }

        /// <summary>The bytes padded with the filler to at least length bytes (longer ones stay whole).</summary>
        public static byte[] Expand(this byte[] bytes, int length, byte filler)
        {
            return bytes.Length >= length ? bytes : bytes.ExpandOrCollapse(length, filler);
        }

        public static byte[] ExpandOrCollapse(this IEnumerable<byte> bytes, uint length, byte filler)
        {
            return bytes.ExpandOrCollapse((int)length, filler);
        }
    }

    public static class TextHelper
    {
        public static XmlDocument ToXmlDocument(this string xml)
        {
            var document = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            if (!string.IsNullOrEmpty(xml)) document.LoadXml(xml);
            return document;
        }

        public static string ConvertToString(this XmlDocument document)
        {
            using (var writer = new StringWriter())
            {
                document.Save(writer);
                return writer.ToString();
            }
        }

        /// <summary>Removes the line break at the end of the builder.</summary>
        public static StringBuilder RemoveLine(this StringBuilder builder)
        {
            var newLine = Environment.NewLine;
            if (builder.Length >= newLine.Length && builder.ToString(builder.Length - newLine.Length, newLine.Length) == newLine)
                builder.Length -= newLine.Length;
            else if (builder.Length > 0 && builder[builder.Length - 1] == '\n')
                builder.Length--;
            return builder;
        }

        /// <summary>MD5 of the text's UTF-8 bytes, given to the formatter.</summary>
        public static string ComputeMD5Hash(this string text, Func<byte[], string> formatter)
        {
            using (var md5 = MD5.Create())
            {
                return formatter(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
            }
        }
    }
}
