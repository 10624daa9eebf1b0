/*
 * Base for single-byte code pages defined by a lookup table: a subclass calls TABLE to fill the
 * byte-to-char table and the reverse char-to-byte map. Encoding looks a char up in the map, then
 * asks EncodeBestFitFallback, then writes '?'; decoding reads the table and gives '?' for a byte
 * with no entry. Because each char maps to exactly one byte, the count methods return their input
 * count.
 */
using System.Collections.Generic;
using System.Text;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Helpers.Encodings
{
    /// <summary>
    /// Однобайтовая кодировка, заданная таблицей: элемент таблицы с индексом n - код символа для байта n
    /// </summary>
    public abstract class AbstractNFDSBCEncoding : Encoding
    {
        const char UNKNOWN_CHAR = '?';
        const byte UNKNOWN_BYTE = (byte)'?';

        readonly string name;
        /// <summary>
        /// Indexed by byte value 0..255; null marks a byte with no character.
        /// </summary>
        readonly char?[] decodingTable = new char?[256];
        /// <summary>
        /// Reverse map; when one char appears at several indexes it keeps the lowest.
        /// </summary>
        readonly Dictionary<char, byte> encodingTable = new Dictionary<char, byte>();

        protected AbstractNFDSBCEncoding(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Fills both tables from index 0; entries past 255 are ignored and a shorter table leaves
        /// the rest unmapped. Calling it again overwrites decoded chars but keeps earlier
        /// char-to-byte entries.
        /// </summary>
        protected void TABLE(params ushort?[] table)
        {
            for (int i = 0; i < table.Length && i < decodingTable.Length; i++)
            {
                if (!table[i].HasValue) { continue; }

                char c = (char)table[i].Value;
                decodingTable[i] = c;

                // First index wins: if 0x41 and 0xC1 both give 'A', encoding 'A' yields 0x41.
                if (!encodingTable.ContainsKey(c)) { encodingTable.Add(c, (byte)i); }
            }
        }

        /// <summary>
        /// Байт для символа, которого нет в таблице, или null
        /// </summary>
        protected virtual byte? EncodeBestFitFallback(char source)
        {
            return null;
        }

        byte Encode(char source)
        {
            byte result;
            if (encodingTable.TryGetValue(source, out result)) { return result; }

            // A char found neither in the map nor by the fallback becomes 0x3F, so unknown
            // characters are replaced rather than thrown.
            return EncodeBestFitFallback(source) ?? UNKNOWN_BYTE;
        }

        public override string EncodingName
        {
            get { return name; }
        }

        public override bool IsSingleByte
        {
            get { return true; }
        }

        /// <summary>
        /// One byte per char, so the result is count; the chars themselves are not looked at.
        /// </summary>
        public override int GetByteCount(char[] chars, int index, int count)
        {
            return count;
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            for (int i = 0; i < charCount; i++)
            {
                // The caller must size bytes to hold charCount bytes from byteIndex; no check is
                // made beyond the array's own bounds.
                bytes[byteIndex + i] = Encode(chars[charIndex + i]);
            }

            return charCount;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return count;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            for (int i = 0; i < byteCount; i++)
            {
                // The byte value indexes the 256-entry table directly, so every byte is in range.
                chars[charIndex + i] = decodingTable[bytes[byteIndex + i]] ?? UNKNOWN_CHAR;
            }

            return byteCount;
        }

        public override int GetMaxByteCount(int charCount)
        {
            return charCount;
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return byteCount;
        }
    }
}
