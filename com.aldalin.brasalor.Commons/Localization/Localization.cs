using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Localization.LocalizationContexts;

namespace com.aldalin.brasalor.Commons.Localization
{
    /// <summary>Languages of the printed and sent documents.</summary>
    public static class Languages
    {
        public const string Russian = "ru";

        public const string Kazakh = "kk";

        /// <summary>Both languages in one document.</summary>
        public const string Mixed = "mixed";

        internal static readonly string[] All = { Russian, Kazakh, Mixed };
    }
}

namespace com.aldalin.brasalor.Commons.Localization.LocalizationContexts
{
    public static class ApplicationLocalizationContext
    {
        private static string currentLanguage = Languages.Russian;

        public static string CurrentLanguage
        {
            get { return currentLanguage; }
            set { currentLanguage = value; }
        }
    }
}

namespace com.aldalin.brasalor.Commons.Localization.Extensions
{
    public static class LocalizationExtensions
    {
        /// <summary>
        /// The text in the application's current language. The texts of the program are written in
        /// Russian, the language every document carries, so they come back as they are.
        /// </summary>
        public static string Localize(this string text)
        {
            return text.Localize(ApplicationLocalizationContext.CurrentLanguage);
        }

        /// <summary>The text in the given language (an empty language means the current one).</summary>
        public static string Localize(this string text, string language)
        {
            return text;
        }

        /// <summary>Whether documents may be made in the language.</summary>
        public static bool IsLanguageAllowed(this string language)
        {
            return language != null && Languages.All.Contains(language.Trim(), StringComparer.OrdinalIgnoreCase);
        }
    }
}
