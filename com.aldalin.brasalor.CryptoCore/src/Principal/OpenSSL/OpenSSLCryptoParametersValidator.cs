/*
 * Checks OpenSSL settings before use. The keystore path, default key identifier and PIN are tested
 * in that order, and the first empty one throws a plain Exception with a Russian message. Unlike
 * the Kalkan validator, it does not require a CA store path.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.Principal.OpenSSL
{
	public class OpenSSLCryptoParametersValidator : ICryptoParametersValidator
	{
		//*************************************************************************
		// Публичные методы
		//*************************************************************************
		public void Validate(CryptoParameters parameters)
		{
			if (parameters.KeystorePath.IsEmpty())
				throw new Exception(message: "В настройках системы не указан путь к хранилищу ключевых контейнеров.");

			if (parameters.DefaultKeyUID.IsEmpty())
				throw new Exception(message: "В настройках системы не указан идентификатор ключевого контейнера.");

			if (parameters.DefaultPIN.IsEmpty())
				throw new Exception(message: "В настройках системы не указан пароль к ключевому контейнеру.");	
		}
	}
}
