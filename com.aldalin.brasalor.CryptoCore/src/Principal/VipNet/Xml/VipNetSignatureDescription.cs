/*
 * Describes the VipNet signature scheme to System.Security.Cryptography, so signed-XML code can
 * obtain its digest, formatter and deformatter. The overrides below create the VipNet types
 * directly, a new instance per call, and the constructor also publishes their assembly-qualified
 * names. The formatter reverses the byte order of the signature it makes; the deformatter tries
 * the reversed signature first and the original second.
 */
using System.Security.Cryptography;

namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet.Xml
{
	public class VipNetSignatureDescription : SignatureDescription
	{
		//*************************************************************************
		// Конструкторы
		//*************************************************************************
		public VipNetSignatureDescription()
		{
			this.KeyAlgorithm = typeof (VipNetAsymmetricAlgorithmKey).AssemblyQualifiedName;
			this.DigestAlgorithm = typeof (VipNetHashAlgorithm).AssemblyQualifiedName;
			this.FormatterAlgorithm = typeof (VipNetSignatureFormatter).AssemblyQualifiedName;
			this.DeformatterAlgorithm = typeof (VipNetSignatureDeformatter).AssemblyQualifiedName;
		}

		//*************************************************************************
		// Публичные методы
		//*************************************************************************
		/// <summary>
		/// Создание обработчика подписи
		/// </summary>
		/// <param name="key">Ключ подписи</param>
		/// <returns></returns>
		public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
		{
			// Throws CryptographicException unless key is a non-null VipNetAsymmetricAlgorithmKey.
			return new VipNetSignatureDeformatter(key: key);
		}

		/// <summary>
		/// Создание обработчика подписи
		/// </summary>
		/// <param name="key">Ключ подписи</param>
		/// <returns></returns>
		public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key)
		{
			return new VipNetSignatureFormatter(key: key);
		}

		/// <summary>
		/// Создание хэширующего алгоритма
		/// </summary>
		/// <returns></returns>
		public override HashAlgorithm CreateDigest()
		{
			return new VipNetHashAlgorithm();
		}
	}
}
