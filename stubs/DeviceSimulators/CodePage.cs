/*
 * The single-byte code pages the drivers print in: a Windows/DOS code page with the positions
 * where the device's table puts other letters (the Kazakh letters of the KZ tables).
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceSimulators
{
    public class CodePage
    {
        public static readonly CodePage Cp866 = new CodePage(866, "");
        public static readonly CodePage Cp1251 = new CodePage(1251, "");
        public static readonly CodePage Rongta866Kz = new CodePage(866,
            "\u00b0Ә\u00b1ә\u00dbҒ\u00dcғ\u00deҚ\u00dfқ\u00f0Ң\u00f1ң\u00f2ү\u00f3Ө\u00f4ө\u00f5Ұ\u00f6ұ\u00f7Ү\u00feҺ\u00ffһ");
        public static readonly CodePage Atol866Kz = new CodePage(866,
            "$№\u007f⌂\u00b0Ә\u00b1ә\u00dbҒ\u00dcғ\u00deҚ\u00dfқ\u00f0Ң\u00f1ң\u00f2€\u00f3Ө\u00f4ө\u00f5Ұ\u00f6ұ\u00f7Ү\u00f8ү\u00fc$\u00fdҺ\u00feһ");
        public static readonly CodePage Rk1048 = new CodePage(1251,
            "\u008dҚ\u008eҺ\u009dқ\u009eһ\u00a1Ұ\u00a2ұ\u00a3Ә\u00a5Ө\u00aaҒ\u00afҮ\u00b4ө\u00baғ\u00bcә\u00bdҢ\u00beң\u00bfү");
        public static readonly CodePage Prim88Kz = new CodePage(1251, string.Concat(
            "ҰҒВғДЕЖЗИЙӨЛҢҚҺҮұСТУФХЦЧШЩөЫңқһүабвгдежзийклмноп░▒Іі┤╡╢╖╕╣║╗╝Әә┐".Select((c, i) => (char)(0x80 + i) + c.ToString())));

        private readonly Encoding encoding;
        private readonly Dictionary<byte, char> overrides = new Dictionary<byte, char>();

        /// <param name="overrides">Pairs of characters: the byte (as a char code) and the letter it prints.</param>
        public CodePage(int codePage, string overrides)
        {
            encoding = Encoding.GetEncoding(codePage);
            for (int i = 0; i + 1 < overrides.Length; i += 2)
                this.overrides[(byte)overrides[i]] = overrides[i + 1];
        }

        public string GetString(byte[] bytes)
        {
            var text = encoding.GetString(bytes).ToCharArray();
            for (int i = 0; i < bytes.Length && i < text.Length; i++)
            {
                char letter;
                if (overrides.TryGetValue(bytes[i], out letter))
                    text[i] = letter;
            }
            return new string(text);
        }
    }
}
