/*
 * Checks that the keystore path, default key identifier and default PIN are set, in that order,
 * and throws at the first empty one. So only one missing setting is reported per call.
 */
using com.aldalin.brasalor.CryptoCore.EDocument.InputParameters;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.Principal.IolaCOM
{
	public class IolaCOMCryptoParametersValidator : ICryptoParametersValidator
	{
		public void Validate(CryptoParameters parameters)
		{
			if (parameters.KeystorePath.IsEmpty())
				throw new System.Exception("В настройках системы не указан путь к хранилищу ключевых контейнеров.");

			if (parameters.DefaultKeyUID.IsEmpty())
				throw new System.Exception("В настройках системы не указан идентификатор ключевого контейнера.");

			if (parameters.DefaultPIN.IsEmpty())
				throw new System.Exception("В настройках системы не указан пароль к ключевому контейнеру.");
		}
	}
}
