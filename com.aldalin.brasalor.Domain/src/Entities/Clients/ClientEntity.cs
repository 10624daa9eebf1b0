using System;
using com.aldalin.brasalor.Domain.Entities.Interfaces;

namespace com.aldalin.brasalor.Domain.Entities.Clients
{
    /// <summary>
    /// Сущность "Клиент системы NeoFiscal.WEB (юр.лицо или ИП)".
    /// </summary>
    public class ClientEntity : AbstractDataObject, IEnableable
    {
        /// <summary>
        /// Наименование.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Код.
        /// </summary>
        public virtual string Code { get; set; }

        /// <summary>
        /// Статус использования.
        /// </summary>
        public virtual bool Enabled { get; set; }

        /// <summary>
        /// Дата регистрации.
        /// </summary>
        public virtual DateTime CreationDateTime { get; set; }

        /// <summary>
        /// Адрес.
        /// </summary>
        public virtual string Address { get; set; }

        /// <summary>
        /// ФИО ответственного лица.
        /// </summary>
        public virtual string ResponsiblePerson { get; set; }

        /// <summary>
        /// Контактная информация.
        /// </summary>
        public virtual string ContactInformation { get; set; }

        /// <summary>
        /// Описание.
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// Контракт на обслуживание.
        /// </summary>
        public virtual ClientContract Contract { get; set; }

        /// <summary>
        /// Узел.
        /// </summary>
        public virtual Nodes.NodeEntity Node { get; set; }
    }
}
