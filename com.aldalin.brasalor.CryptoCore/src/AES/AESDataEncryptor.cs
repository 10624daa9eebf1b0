/*
 * Encrypts and decrypts with AES using a key and IV derived by Rfc2898DeriveBytes from
 * caller-supplied key material and a random salt. Encrypt concatenates the key parts, draws the
 * salt and writes it in clear ahead of the ciphertext. Decrypt reads that salt back from the front
 * of its input. Decryption works only with the same key parts in the same order and the same Mode,
 * Padding and KeyIterations, because each of them feeds either the derivation or the cipher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace com.aldalin.brasalor.CryptoCore.AES
{
    public class AESDataEncryptor
    {
        public CipherMode Mode { get; protected set; }
        public PaddingMode Padding { get; protected set; }
        public int KeyIterations { get; protected set; }

        public AESDataEncryptor()
            : this(CipherMode.CBC, PaddingMode.ISO10126, 100)
        {
        }

        public AESDataEncryptor(CipherMode mode, PaddingMode padding, int keyIterations)
        {
            Mode = mode;
            Padding = padding;
            KeyIterations = keyIterations;
        }

        public byte[] Encrypt(byte[] dataToEncrypt, params byte[][] sourceKeyMaterial)
        {
            var keyMaterial = AggregateKeyMaterial(sourceKeyMaterial);
            // The salt is as long as the key material but at least 8 bytes, the minimum
            // Rfc2898DeriveBytes accepts: 3 bytes of key material give an 8-byte salt, 15 bytes
            // give a 15-byte salt.
            var seed = GenerateRandomData(Math.Max(keyMaterial.Length, 8));

            using (var pdb = new Rfc2898DeriveBytes(keyMaterial, seed, KeyIterations))
            {
                using (var cryptoAlgorithm = InitializeCryptoAlgorithm())
                {
                    // Aes.Create defaults to a 256-bit key and a 128-bit block, so this takes 32
                    // key bytes and then 16 IV bytes. Successive GetBytes calls continue one
                    // output stream, so Decrypt must request them in the same order.
                    var rgbKey = pdb.GetBytes(cryptoAlgorithm.KeySize / 8);
                    var rgbIv = pdb.GetBytes(cryptoAlgorithm.BlockSize / 8);

                    using (var cryptoTransform = cryptoAlgorithm.CreateEncryptor(rgbKey, rgbIv))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            // The salt is written before the CryptoStream wraps the stream, so it
                            // stays unencrypted as the output prefix.
                            memoryStream.Write(seed, 0, seed.Length);

                            using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(dataToEncrypt, 0, dataToEncrypt.Length);
                            }
                            return memoryStream.ToArray();
                        }
                    }
                }
            }
        }

        public byte[] Decrypt(byte[] dataToDecrypt, params byte[][] sourceKeyMaterial)
        {
            var keyMaterial = AggregateKeyMaterial(sourceKeyMaterial);
            // The salt length is recomputed from the key material rather than stored, so key
            // material of a different total length reads the wrong number of prefix bytes.
            var seed = dataToDecrypt.Take(Math.Max(keyMaterial.Length, 8)).ToArray();

            using (var pdb = new Rfc2898DeriveBytes(keyMaterial, seed, KeyIterations))
            {
                using (var cryptoAlgorithm = InitializeCryptoAlgorithm())
                {

                    var rgbKey = pdb.GetBytes(cryptoAlgorithm.KeySize / 8);
                    var rgbIv = pdb.GetBytes(cryptoAlgorithm.BlockSize / 8);

                    using (var cryptoTransform = cryptoAlgorithm.CreateDecryptor(rgbKey, rgbIv))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                            {
                                // Skips the salt prefix and decrypts only the remainder.
                                cryptoStream.Write(dataToDecrypt, seed.Length, dataToDecrypt.Length - seed.Length);
                            }
                            return memoryStream.ToArray();
                        }
                    }
                }
            }
        }

        protected SymmetricAlgorithm InitializeCryptoAlgorithm()
        {
            var cryptoAlgorithm = Aes.Create();
            cryptoAlgorithm.Mode = Mode;
            cryptoAlgorithm.Padding = Padding;
            return cryptoAlgorithm;
        }

        protected byte[] GenerateRandomData(int length)
        {
            return RandomHelper.GenerateRandomData(length);
        }

        /// <summary>
        /// Concatenates the parts in argument order: [1,2] and [3] give [1,2,3]. No parts yield an
        /// empty array, and a null part throws when its Length is read.
        /// </summary>
        protected byte[] AggregateKeyMaterial(params byte[][] sourceKeyMaterial)
        {
            var resultLength = sourceKeyMaterial.Sum(x => x.Length);
            var result = new byte[resultLength];

            var lastIndex = 0;
            foreach (var item in sourceKeyMaterial)
            {
                item.CopyTo(result, lastIndex);
                lastIndex += item.Length;
            }

            return result;
        }
    }
}
