/*
 * Catalog of X.509 key usage flags, with each instance pairing one flag and a description. The ten
 * public static fields call the private constructor, which records each instance in the static Map
 * keyed by its flag. Both lookup methods read Map. The fields are built during the type's static
 * initialization, so Map is filled before any lookup reads it.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.Domain.Entities.Catalogs
{
    /// <summary>
    /// Каталог "Ключи сертификатов".
    /// </summary>
    public sealed class CertificateKeyUsage
    {
        /// <summary>
        /// Карта каталога.
        /// </summary>
        private static Dictionary<X509KeyUsageFlags, CertificateKeyUsage> Map { get; set; }

        /// <summary>
        /// Ключ ключа сертификата.
        /// </summary>
        public X509KeyUsageFlags Key { get; private set; }

        /// <summary>
        /// Описание ключа сертификата.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        private CertificateKeyUsage(X509KeyUsageFlags key, string description)
        {
            // Map has no initializer, so the first instance built, None, creates it.
            if (Map == null) { Map = new Dictionary<X509KeyUsageFlags, CertificateKeyUsage>(); }

            Key = key;
            Description = description;
            // The indexer overwrites instead of throwing, so a repeated flag would leave the later
            // instance in Map.
            Map[this.Key] = this;
        }

        /// <summary>
        /// Получить ключ сертификата из каталога.
        /// </summary>
        /// <param name="key">Ключ сертификата.</param>
        /// <returns>Возвращает ключ сертификата.</returns>
        public static CertificateKeyUsage GetCertificateKeyUsage(X509KeyUsageFlags key)
        {
            // Only the ten single registered flags resolve. A combination such as DigitalSignature
            // | KeyEncipherment (128 | 32 = 160) is not a key, and the indexer throws
            // KeyNotFoundException.
            return Map[key];
        }

        /// <summary>
        /// Получить ключ сертификата из каталога.
        /// </summary>
        /// <param name="key">Ключ сертификата в виде строки.</param>
        /// <returns>Возвращает ключ сертификата.</returns>
        public static CertificateKeyUsage GetCertificateKeyUsage(string key)
        {
            // The string goes through ParseEnum and is then looked up the same way, so it resolves
            // only when the result is one of the registered flags.
            return GetCertificateKeyUsage(key.ParseEnum<X509KeyUsageFlags>());
        }

        /// <summary>
        /// Ключ сертификата: нет данных об использовании ключа.
        /// </summary>
        public static CertificateKeyUsage None = new CertificateKeyUsage(X509KeyUsageFlags.None, "нет данных об использовании ключа");

        /// <summary>
        /// Ключ сертификата: только для шифрования.
        /// </summary>
        public static CertificateKeyUsage EncipherOnly = new CertificateKeyUsage(X509KeyUsageFlags.EncipherOnly, "только для шифрования");

        /// <summary>
        /// Ключ сертификата: подпись списка отзыва сертификатов.
        /// </summary>
        public static CertificateKeyUsage CrlSign = new CertificateKeyUsage(X509KeyUsageFlags.CrlSign, "подпись списка отзыва сертификатов");

        /// <summary>
        /// Ключ сертификата: подпись сертификатов.
        /// </summary>
        public static CertificateKeyUsage KeyCertSign = new CertificateKeyUsage(X509KeyUsageFlags.KeyCertSign, "подпись сертификатов");

        /// <summary>
        /// Ключ сертификата: проверка соответствия ключей.
        /// </summary>
        public static CertificateKeyUsage KeyAgreement = new CertificateKeyUsage(X509KeyUsageFlags.KeyAgreement, "проверка соответствия ключей");

        /// <summary>
        /// Ключ сертификата: шифрование данных.
        /// </summary>
        public static CertificateKeyUsage DataEncipherment = new CertificateKeyUsage(X509KeyUsageFlags.DataEncipherment, "шифрование данных");

        /// <summary>
        /// Ключ сертификата: шифрование ключей.
        /// </summary>
        public static CertificateKeyUsage KeyEncipherment = new CertificateKeyUsage(X509KeyUsageFlags.KeyEncipherment, "шифрование ключей");

        /// <summary>
        /// Ключ сертификата: для аутентификации.
        /// </summary>
        public static CertificateKeyUsage NonRepudiation = new CertificateKeyUsage(X509KeyUsageFlags.NonRepudiation, "для аутентификации");

        /// <summary>
        /// Ключ сертификата: цифровая подпись.
        /// </summary>
        public static CertificateKeyUsage DigitalSignature = new CertificateKeyUsage(X509KeyUsageFlags.DigitalSignature, "цифровая подпись");

        /// <summary>
        /// Ключ сертификата: только для расшифровки.
        /// </summary>
        public static CertificateKeyUsage DecipherOnly = new CertificateKeyUsage(X509KeyUsageFlags.DecipherOnly, "только для расшифровки");
    }
}
