/*
 * Checks that the settings name a key container and give its password, throwing a plain Exception
 * that names the first missing setting; the container is checked first.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet
{
	public class VipNetJceCryptoParametersValidator : ICryptoParametersValidator
	{
		public void Validate(CryptoParameters parameters)
		{
			if (parameters.Container.IsEmpty())
				throw new Exception(message: "В настройках системы не указан идентификатор ключевого контейнера.");

			if (parameters.DefaultPIN.IsEmpty())
				throw new Exception(message: "В настройках системы не указан пароль к ключевому контейнеру.");
		}
	}
}
