using System;

namespace com.aldalin.brasalor.Domain.Entities.Clients
{
    /// <summary>
    /// Сущность "Контракт на обслуживание".
    /// </summary>
    /// <seealso cref="AbstractDataObject"/>
    /// <seealso cref="ClientContractTemplate"/>
    public class ClientContract : AbstractDataObject
    {
        /// <summary>
        /// Номер контракта.
        /// </summary>
        public virtual string ContractNumber { get; set; }

        /// <summary>
        /// Шаблон контракта.
        /// </summary>
        public virtual ClientContractTemplate ContractTemplate { get; set; }

        /// <summary>
        /// Дата-время заключения контракта.
        /// </summary>
        public virtual DateTime ConclusionDateTime { get; set; }

        /// <summary>
        /// Дата-время окончания действия контракта.
        /// </summary>
        /// <remarks>Может быть NULL.</remarks>
        public virtual DateTime? ExpirationDateTime { get; set; }

        /// <summary>
        /// Статус контракта.
        /// </summary>
        public virtual ContractStatus Status { get; set; }
    }
}
