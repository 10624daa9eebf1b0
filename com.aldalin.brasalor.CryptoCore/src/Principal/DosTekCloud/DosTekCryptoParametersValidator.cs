/*
 * Checks that the settings needed for the cloud key store are present: service URL, INN and PIN,
 * tested in that order. The first empty value throws a plain Exception whose message names that
 * setting, so later settings are not checked.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.Principal.DosTekCloud
{
    public class DosTekCryptoParametersValidator : ICryptoParametersValidator
    {
        public void Validate(CryptoParameters parameters)
        {
            if (parameters.CryptoServiceUrl.IsEmpty())
            {
                throw new Exception("В настройках системы не указана ссылка для доступа к сервису облачного хранилища закрытых ключей от ДосТек Групп");
            }
            if (parameters.DefaultINN.IsEmpty())
            {
                throw new Exception("В настройках системы не указан ИНН для доступа к хранилищу закрытого ключа");
            }
            if (parameters.DefaultPIN.IsEmpty())
            {
                throw new Exception("В настройках системы не указан пароль к ключевому контейнеру");
            }
        }
    }
}
