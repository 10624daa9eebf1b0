using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet.Xml
{
	/// <summary>
	/// Класс обработчик подписи VipNet
	/// </summary>
	public class VipNetSignatureFormatter : AsymmetricSignatureFormatter
	{
		//*************************************************************************
		// Приватные свойства
		//*************************************************************************
		/// <summary>
		/// Ключ, которым создается подпись
		/// </summary>
		private VipNetAsymmetricAlgorithmKey Key { get; set; }
		

		//*************************************************************************
		// Конструкторы
		//*************************************************************************
		public VipNetSignatureFormatter(AsymmetricAlgorithm key)
		{
			// вычитываем ключ
			this.SetAsymmetricKey(key: key);
		}

		//*************************************************************************
		// Публичные методы
		//*************************************************************************
		public override void SetKey(AsymmetricAlgorithm key)
		{
			// вычитываем ключ
			this.SetAsymmetricKey(key: key);
		}

		public override void SetHashAlgorithm(string strName)
		{
			
		}

		public override byte[] CreateSignature(byte[] rgbHash)
		{
			// Если ключ для подписи не указан
			if (this.Key == null)
				throw new CryptographicException(message: "Не указан ключ для подписи.");

			// Если не указаны данные для подписи
			if (rgbHash == null)
				throw new CryptographicException(message: "Данные для подписи не указаны.");

			// Подписываем
			var result = this.Key.SignHash(hash: rgbHash);

			// Разворачиаем резальтат
			Array.Reverse(array: result);

			// Возвращяем подпись
			return result;
		}

		//*************************************************************************
		// Приватные методы
		//*************************************************************************
		/// <summary>
		/// Вычитываем ключ приватного ключа из сертификата
		/// </summary>
		/// <exception cref="CryptographicException">
		/// 1. Если ключ пустой
		/// 2. Если указанный тип ключа не ГОСТ 3410
		/// </exception>
		private void SetAsymmetricKey(AsymmetricAlgorithm key)
		{
			if (key == null)
				throw new CryptographicException(message: "Не указан ключ для подписи.");

			if (!(key is VipNetAsymmetricAlgorithmKey))
				throw new CryptographicException(message: "Указанный ключ не является ключем ГОСТ 3410.");

			this.Key = (VipNetAsymmetricAlgorithmKey) key;
		}
	}
}
