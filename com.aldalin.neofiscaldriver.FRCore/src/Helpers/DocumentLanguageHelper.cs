/*
 * Checks a document language with the IsLanguageAllowed extension. When the language is not
 * allowed, it throws NotSupportedException with a Russian message that names the language.
 */
using System;
using com.aldalin.brasalor.Commons.Localization.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers
{
    public static class DocumentLanguageHelper
    {
        public static void AssertIsValid(string documentLanguage)
        {
            if (!documentLanguage.IsLanguageAllowed())
            {
                throw new NotSupportedException("Ошибка конфигурирования системы язык " + documentLanguage + " не поддерживается в системе");
            }
        }
    }
}
