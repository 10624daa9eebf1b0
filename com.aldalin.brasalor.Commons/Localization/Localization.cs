using System;
using System.Collections.Generic;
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

    /// <summary>
    /// Where texts that are keys of localization resources get their text in a language: each source gives it,
    /// or null for a text it does not hold.
    /// </summary>
    public static class LocalizationResources
    {
        internal static readonly List<Func<string, string, string>> Sources = new List<Func<string, string, string>>();

        public static void Add(Func<string, string, string> source)
        {
            lock (Sources) Sources.Add(source);
        }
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
        /// Russian, the language every document carries, so they come back as they are; a key that a
        /// source of LocalizationResources holds comes back as its text in that language.
        /// </summary>
        public static string Localize(this string text)
        {
            return text.Localize(ApplicationLocalizationContext.CurrentLanguage);
        }

        /// <summary>The text in the given language (an empty language means the current one).</summary>
        public static string Localize(this string text, string language)
        {
            language = string.IsNullOrEmpty(language) ? ApplicationLocalizationContext.CurrentLanguage : language;
            lock (LocalizationResources.Sources)
                return LocalizationResources.Sources.Select(x => x(text, language)).FirstOrDefault(x => x != null) ?? text;
        }

        /// <summary>Whether documents may be made in the language.</summary>
        public static bool IsLanguageAllowed(this string language)
        {
            return language != null && Languages.All.Contains(language.Trim(), StringComparer.OrdinalIgnoreCase);
        }
    }
}
