using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet.Xml
{
	/// <summary>
	/// Класс обработчик подписи VipNet
	/// </summary>
	public class VipNetSignatureDeformatter : AsymmetricSignatureDeformatter
	{
		//*************************************************************************
		// Приватные свойства
		//*************************************************************************
		/// <summary>
		/// Ключ, по которому проверяется подпись
		/// </summary>
		private VipNetAsymmetricAlgorithmKey Key { get; set; }

		//*************************************************************************
		// Конструкторы
		//*************************************************************************
		public VipNetSignatureDeformatter(AsymmetricAlgorithm key)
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
			// да ничего тут не нужно
		}

		//*************************************************************************
		// Защищенные методы
		//*************************************************************************

		/// <summary>
		///   Verifies a hash against a signature.
		/// </summary>
		/// <param name="rgbHash">Hash value</param>
		/// <param name="rgbSignature">Signature</param>
		/// <returns>
		///   Returns true if the signature verifies.
		///   Returns false if the signature does not verify.
		/// </returns>
		/// <exception cref="CryptographicException">
		///   Hash, signature or key is not specified.
		/// </exception>
		public override bool VerifySignature(byte[] rgbHash, byte[] rgbSignature)
		{
			if (rgbHash == null)
				throw new CryptographicException(message: "Данные для проверки подписи не указаны");

			if (rgbSignature == null)
				throw new CryptographicException(message: "Значение подписи не указано");

			if (this.Key == null)
				throw new CryptographicException(message: "Не указан ключ для подписи");

			// Сделаем копию массива подписи
			var signature = new byte[rgbSignature.Length];
			Array.Copy(sourceArray: rgbSignature,
					   destinationArray: signature,
					   length: rgbSignature.Length);

			// Разворачиваем полученные данные на случай, если отделил провайдер прихранении
			Array.Reverse(array: signature);

			// Проверяем подпись. Сначала разворачиваем - так более вероятно мы получим валидное значение
			if (this.Key.VerifyHash(rgbHash: rgbHash, signature: signature)) return true;

			// А если не получилось, проверяем на нормальной последовательности
			return this.Key.VerifyHash(rgbHash: rgbHash, signature: rgbSignature);
		}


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
				throw new CryptographicException(message: "Не указан ключ для подписи");

			
			if (!(key is VipNetAsymmetricAlgorithmKey))
				throw new CryptographicException(message: "Указанный ключ не является ключем ГОСТ 3410");

			this.Key = (VipNetAsymmetricAlgorithmKey)key;
		}
	}
}
