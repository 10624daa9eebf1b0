/*
 * Checks the AES encryptor and encoder, the string encryptor and the licence checks. Whatever is
 * encrypted or encoded must come back unchanged with the same key material. A damaged, unsigned or
 * foreign-signed licence must be refused with its own message.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.brasalor.CryptoCore.AES;
using com.aldalin.brasalor.CryptoCore.License;
using com.aldalin.brasalor.CryptoCore.StringEncryptors;
using Xunit;

namespace CryptoCore.Tests
{
    public class AesAndLicenceTests
    {
        private static readonly byte[] Data = Encoding.UTF8.GetBytes("Фискальная память: смена 12");

        [Fact]
        public void AesEncryptor_DecryptsWithTheSameKeyMaterialOnly()
        {
            var encryptor = new AESDataEncryptor();
            var encrypted = encryptor.Encrypt(Data, Encoding.ASCII.GetBytes("serial"), Encoding.ASCII.GetBytes("pin"));

            Assert.Equal(Data, encryptor.Decrypt(encrypted, Encoding.ASCII.GetBytes("serial"), Encoding.ASCII.GetBytes("pin")));
            byte[] withWrongKey = null;
            try
            {
                // A wrong pin either throws, leaving null, or decrypts to other bytes, and neither
                // result equals Data.
                withWrongKey = encryptor.Decrypt(encrypted, Encoding.ASCII.GetBytes("serial"), Encoding.ASCII.GetBytes("nip"));
            }
            catch (CryptographicException)
            {
                // ISO 10126 padding is checked by its last byte only: a wrong key may also pass it
            }
            Assert.NotEqual(Data, withWrongKey);
        }

        [Fact]
        public void AesEncoder_DecodesWhatItEncoded()
        {
            var encoder = new AESDataEncoder();

            var encoded = encoder.Encode(Data);

            // Data is 48 UTF-8 bytes. A whole number of blocks still gains a padding block, giving
            // 4 blocks of 16, and the encoded length is twice that, 128.
            Assert.Equal(2 * (Data.Length / 16 + 1) * 16, encoded.Length);
            Assert.Equal(Data, encoder.Decode(encoded));
        }

        [Fact]
        public void StringEncryptor_DecryptsWhatItEncrypted()
        {
            var encrypted = StringEncryptor.EncryptString("Пароль администратора 30");

            Assert.NotEqual("Пароль администратора 30", encrypted);
            Assert.Equal("Пароль администратора 30", StringEncryptor.DecryptString(encrypted));
        }

        [Fact]
        public void Licence_DamagedFileIsRefused()
        {
            // Nine arbitrary bytes cannot be read as a licence.
            var error = Assert.Throws<ValidationException>(() => new LicenseDecryptor().Decrypt(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }));
            Assert.Equal("Файл лицензии поврежден", error.Message);
        }

        [Fact]
        public void Licence_UnsignedOrForeignSignedContentIsRefused()
        {
            var unsigned = Assert.Throws<ValidationException>(() => new LicenseSignValidator().Validate("<License><Owner>Shop</Owner></License>"));
            Assert.Equal("Подпись содержимого лицензии не найдена.", unsigned.Message);

            // The keystore is new, so the signature is found but comes from another key.
            var signedByAnotherKey = new com.aldalin.brasalor.CryptoCore.Providers.CryptoProvider()
                .Init(TestPki.NewKeystore("OpenSSL")).SignXml("<License><Owner>Shop</Owner></License>");
            var foreign = Assert.Throws<ValidationException>(() => new LicenseSignValidator().Validate(signedByAnotherKey));
            Assert.Equal("Подпись содержимого лицензии не валидна.", foreign.Message);
        }
    }
}
