namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions
{
    /// <summary>
    /// Текст в полях протокола ФР: фиксированной длины, дополняется нулевыми символами
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Текст без дополняющих нулевых символов и пробелов в конце
        /// </summary>
        public static string NormalizeToText(this string source)
        {
            return source == null ? null : source.TrimEnd('\0', ' ');
        }

        /// <summary>
        /// Текст ровно <paramref name="size"/> символов: усекается или дополняется нулевыми символами
        /// </summary>
        public static string NormalizeToBytes(this string source, int size)
        {
            var text = source ?? string.Empty;
            return text.Length >= size ? text.Substring(0, size) : text.PadRight(size, '\0');
        }
    }
}
