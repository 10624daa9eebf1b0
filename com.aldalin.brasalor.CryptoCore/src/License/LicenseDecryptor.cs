/*
 * Decrypts licence bytes with Triple DES from the platform provider and reads the plaintext as
 * UTF-8. The key and IV are fixed in the constructor, and the one decryptor instance built there
 * is reused for every Decrypt call.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using com.aldalin.brasalor.Commons.Validation.Exceptions;

namespace com.aldalin.brasalor.CryptoCore.License
{
	public class LicenseDecryptor
	{
		private readonly ICryptoTransform decryptor;

		public LicenseDecryptor()
		{
			var key = Encoding.ASCII.GetBytes("LICENSE-KEY-PLACEHOLDER!");
			var initVector = Encoding.ASCII.GetBytes("IV-PLACE");
			var decryptionProvider = new TripleDESCryptoServiceProvider();
			decryptor = decryptionProvider.CreateDecryptor(key, initVector);
		}

		public string Decrypt(byte[] encryptedData)
		{
			byte[] decryptedData = Transform(encryptedData, decryptor);
			return Encoding.UTF8.GetString(decryptedData);
		}

		private static byte[] Transform(byte[] license, ICryptoTransform transform)
		{
			try
			{
				// Null or empty input gives null before any stream is created.
				if (license == null || license.Length == 0)
					return null;

				var memoryStream = new MemoryStream();
				var cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(license, 0, license.Length);
				// FlushFinalBlock processes the last block and removes the padding. A wrong key or
				// damaged data surfaces here or in Write, and the catch turns that into a
				// "corrupted licence" validation error.
				cryptoStream.FlushFinalBlock();
				return memoryStream.ToArray();
			}
			catch (Exception)
			{
				throw new ValidationException("Файл лицензии поврежден");
			}
		}
	}
}
