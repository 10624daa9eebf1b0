using System;
using System.Collections.Generic;
using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using com.aldalin.brasalor.Domain.Entities.Users;

namespace com.aldalin.brasalor.Domain.Entities.Catalogs
{
    /// <summary>
    /// Сущность "Контейнер с ключами".
    /// </summary>
    /// <seealso cref="AbstractDataObject"/>
    /// <seealso cref="IEnableable"/>
    /// <seealso cref="IHasEntityContext"/>
    public class KeyContainer : AbstractDataObject, IEnableable, IHasEntityContext
    {
        /// <summary>
        /// Код контейнера.
        /// </summary>
        public virtual string Code { get; set; }

        /// <summary>
        /// Наименование контейнера.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Статус использования контейнера.
        /// </summary>
        public virtual bool Enabled { get; set; }

        /// <summary>
        /// Дата-время создания контейнера.
        /// </summary>
        public virtual DateTime CreationDate { get; set; }

        /// <summary>
        /// Версия структуры сертификата.
        /// </summary>
        public virtual string Version { get; set; }

        /// <summary>
        /// Серийный номер сертификата ключа подписи.
        /// </summary>
        public virtual string SerialNumber { get; set; }

        /// <summary>
        /// Идентификатор алгоритма, используемого для создания подписи ключа.
        /// </summary>
        public virtual string SignatureAlgorithm { get; set; }

        /// <summary>
        /// Издатель сертификата.
        /// </summary>
        public virtual string Issuer { get; set; }

        /// <summary>
        /// Дата, начиная с которой сертификат считается использутемым.
        /// </summary>
        public virtual DateTime? ValidFrom { get; set; }

        /// <summary>
        /// Дата, после которой сертификат считается неиспользутемым.
        /// </summary>
        public virtual DateTime? ValidTo { get; set; }

        /// <summary>
        /// Субъект сертификата.
        /// </summary>
        public virtual string Subject { get; set; }

        /// <summary>
        /// Список ключей сертификата.
        /// </summary>
        public virtual List<CertificateKeyUsage> KeyUsages { get; set; }

        /// <summary>
        /// Отпечаток ключа подписи.
        /// </summary>
        public virtual string Thumbprint { get; set; }

        /// <summary>
        /// Дата-время последнего обновления открытого ключа подписи.
        /// </summary>
        public virtual DateTime? PublicKeyUpdatedDateTime { get; set; }

        /// <summary>
        /// Открытый ключ.
        /// </summary>
        public virtual byte[] PublicKeyFile { get; set; }

        /// <summary>
        /// Дата-время последнего обновления закрытого ключа подписи.
        /// </summary>
        public virtual DateTime? PrivateKeyUpdatedDateTime { get; set; }

        /// <summary>
        /// Закрытый ключ.
        /// </summary>
        public virtual byte[] PrivateKeyFile { get; set; }

        /// <summary>
        /// Пользователь, который загрузил данные в контейнер.
        /// </summary>
        public virtual AbstractAreaUser UploadedByUser { get; set; }

        /// <summary>
        /// Контекст сущностей.
        /// </summary>
        public virtual EntityContext EntityContext { get; set; }
    }
}
