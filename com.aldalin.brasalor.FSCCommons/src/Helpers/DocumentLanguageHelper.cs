/*
 * Rejects a document language that the localization settings do not allow. It throws
 * `NotSupportedException`, with the language in the message, and returns silently otherwise.
 */
using System;
using com.aldalin.brasalor.Commons.Localization.Extensions;
using com.aldalin.brasalor.Commons.Configuration.Settings.Providers;

namespace com.aldalin.brasalor.FSCCommons.Classes.Helpers
{
    public static class DocumentLanguageHelper
    {
        public static void AssertIsValid(string documentLanguage)
        {
            if (!documentLanguage.IsLanguageAllowed())
            {
                throw new NotSupportedException("Ошибка конфигурирования системы язык " + documentLanguage + " не поддерживается в системе");
            };
        }
    }
}
