using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers
{
    /// <summary>
    /// Класс помощник для работы с заплейсхоплдерами печати.
    /// </summary>
    public static class BillContentPlaceholderHelper
    {
        public const string PlaceHolderTagBeginSymbol = "[";
        public const string PlaceHolderTagEndSymbol = "]";

        /// <summary>
        /// Присваивает значение в заплейсхолдер №ОФД
        /// </summary>
        public static string AssignOfdDocumentNumber(this string source, string value)
        {
            var placeHolder = BillContentPlaceholders.OFD_DN;
            return ReplacePlaceholder(source, placeHolder.Placeholder, value);
        }

        /// <summary>
        /// Присваивает значение в заплейсхолдер №ККМ
        /// </summary>
        public static string AssignDocumentNumber(this string source, string value)
        {
            var placeHolder = BillContentPlaceholders.DN;
            return ReplacePlaceholder(source, placeHolder.Placeholder, value);
        }

        /// <summary>
        /// Присваивает значение в заплейсхолдер отметки синхронизации
        /// </summary>
        public static string AssignIsSyncMark(this string source, string value)
        {
            var placeHolder = BillContentPlaceholders.IS_SYNC;

            return ReplacePlaceholder(source, placeHolder.Placeholder, value);
        }

        /// <summary>
        /// Заменяет заплейсхолдер на нужное значение
        /// </summary>
        public static string ReplacePlaceholder(this string source, string placeholder, string value)
        {
            return source.Contains(placeholder)
                ? StringReplaceExtensions.ReplacePlaceholder(source, placeholder, value, ' ')
                : source;
        }

    }
}
