/*
 * Encrypts a byte array with AES under a freshly generated random key and packs that key into the
 * output, so Decode needs nothing but the packed bytes. Encode draws random bytes as long as the
 * padded ciphertext and uses their first 16 as both key and IV. It encrypts through EncryptData,
 * then PerformShuffle interleaves the random and cipher bytes. Decode reverses this with two
 * PerformUnshuffle passes and DecryptData. Both sides read Mode and Padding from the instance, so
 * encoder and decoder must be built with the same pair.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace com.aldalin.brasalor.CryptoCore.AES
{
    public class AESDataEncoder
    {
        public CipherMode Mode { get; protected set; }
        public PaddingMode Padding { get; protected set; }

        public AESDataEncoder()
            : this(CipherMode.CBC, PaddingMode.ISO10126)
        {
        }

        public AESDataEncoder(CipherMode mode, PaddingMode padding)
        {
            Mode = mode;
            Padding = padding;
        }

        public byte[] Encode(byte[] source)
        {
            // One extra block is counted only for paddings that always append bytes when the input
            // already fills whole 16-byte blocks; None and Zeros add nothing in that case.
            var padding = Padding != PaddingMode.None && Padding != PaddingMode.Zeros && source.Length % 16 == 0 ? 1 : 0;
            // Predicts the ciphertext length so PerformShuffle gets two equal-length arrays.
            // Example: 20 input bytes give ceil(20/16) = 2 blocks, 32 bytes; 32 input bytes with
            // ISO10126 give 2 + 1 = 3 blocks, 48 bytes, matching the full padding block the cipher
            // appends.
            var dataSize = (int)((Math.Ceiling((double)source.Length / 16) + padding) * 16);
            var rawData = GenerateRandomData(dataSize);

            // Only the first 16 random bytes act as secrets: a 16-byte key selects AES-128, and 16
            // bytes is the AES block size an IV needs. The remaining random bytes only fill the
            // even output positions.
            var actualRandomData = rawData.Take(16).ToArray();
            var rgbKey = actualRandomData;
            var rgbIv = actualRandomData;

            var encryptedData = EncryptData(source, Mode, Padding, rgbKey, rgbIv);

            return PerformShuffle(rawData, encryptedData);
        }

        public byte[] Decode(byte[] source)
        {
            // Even positions hold the random bytes and odd positions the ciphertext; an odd-length
            // input throws NotSupportedException inside PerformUnshuffle.
            var unshuffleData1 = PerformUnshuffle(source, 0);
            var unshuffleData2 = PerformUnshuffle(source, 1);

            var actualRandomData = unshuffleData1.Take(16).ToArray();
            var rgbKey = actualRandomData;
            var rgbIv = actualRandomData;

            return DecryptData(unshuffleData2, Mode, Padding, rgbKey, rgbIv);
        }

        /// <summary>
        /// The CryptoStream must be disposed before the MemoryStream is read, because disposing it
        /// writes the final padded block. ToArray still works after the CryptoStream has closed the
        /// MemoryStream.
        /// </summary>
        protected byte[] EncryptData(byte[] dataToEncrypt, CipherMode cipherMode, PaddingMode paddingMode, byte[] rgbKey, byte[] rgbIv)
        {
            using (Aes aesAlgorithm = Aes.Create())
            {
                aesAlgorithm.Mode = cipherMode;
                aesAlgorithm.Padding = paddingMode;

                using (var cryptoTransform = aesAlgorithm.CreateEncryptor(rgbKey, rgbIv))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(dataToEncrypt, 0, dataToEncrypt.Length);
                        }
                        return memoryStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of EncryptData with a decryptor; the padding is checked and stripped when the
        /// CryptoStream is disposed, so padding errors surface there as a CryptographicException.
        /// </summary>
        protected byte[] DecryptData(byte[] dataToDecrypt, CipherMode cipherMode, PaddingMode paddingMode, byte[] rgbKey, byte[] rgbIv)
        {
            using (Aes aesAlgorithm = Aes.Create())
            {
                aesAlgorithm.Mode = cipherMode;
                aesAlgorithm.Padding = paddingMode;

                using (var cryptoTransform = aesAlgorithm.CreateDecryptor(rgbKey, rgbIv))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(dataToDecrypt, 0, dataToDecrypt.Length);
                        }
                        return memoryStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Interleaves two equal-length arrays byte by byte: [r0, r1] and [c0, c1] become [r0, c0,
        /// r1, c1]. Unequal lengths throw NotSupportedException.
        /// </summary>
        protected byte[] PerformShuffle(byte[] sourceData1, byte[] sourceData2)
        {
            if (sourceData1.Length != sourceData2.Length)
            {
                throw new NotSupportedException();
            }

            var sourceDataLength = sourceData1.Length;
            var result = new byte[sourceDataLength * 2];

            for (int i = 0; i < sourceDataLength; i++)
            {
                var resultPosition = i * 2;

                result[resultPosition] = sourceData1[i];
                result[resultPosition + 1] = sourceData2[i];
            }

            return result;
        }

        /// <summary>
        /// Takes every second byte starting at shift (0 or 1), undoing PerformShuffle: from [r0,
        /// c0, r1, c1], shift 0 gives [r0, r1] and shift 1 gives [c0, c1].
        /// </summary>
        protected byte[] PerformUnshuffle(byte[] sourceData, int shift)
        {
            if (sourceData.Length % 2 != 0)
            {
                throw new NotSupportedException();
            }

            var sourceDataLength = sourceData.Length / 2;
            var result = new byte[sourceDataLength];

            for (int i = 0; i < sourceDataLength; i++)
            {
                var index = i * 2;
                result[i] = sourceData[index + shift];
            }

            return result;
        }

        protected byte[] GenerateRandomData(int length)
        {
            return RandomHelper.GenerateRandomData(length);
        }
    }
}
