/*
 * Validates the JCE settings. When UseCSPToSignData is set, the matching OpenSSL, VipNet or Kalkan
 * JCE validator runs first. In every case an empty JarsClassPath throws.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.Principal.JCE
{
    public class JceCryptoParametersValidator : ICryptoParametersValidator
    {
        public void Validate(CryptoParameters parameters)
        {
            if (parameters.UseCSPToSignData)
            {
                 ICryptoParametersValidator jceValidator = JceCryptoParametersValidatorFactory.GetJceValidator(parameters);
                 // The factory returns null for other provider types, and those types skip the
                 // extra checks.
                 if (jceValidator != null)
                 {
                     jceValidator.Validate(parameters);
                 }
            }
            
            if (parameters.JarsClassPath.IsEmpty())
            {
                throw new Exception("В настройках системы не указан путь к сборкам исполняемых файлов криптопровайдера.");
            }
        }
    }
}
