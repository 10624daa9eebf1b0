using com.aldalin.brasalor.Domain.Entities.Interfaces;

namespace com.aldalin.brasalor.Domain.Entities.Clients
{
    /// <summary>
    /// Сущность "Шаблон контракта на обслуживание".
    /// </summary>
    /// <seealso cref="AbstractDataObject"/>
    /// <seealso cref="IEnableable"/>
    public class ClientContractTemplate : AbstractDataObject, IEnableable
    {
        /// <summary>
        /// Код шаблона.
        /// </summary>
        public virtual string Code { get; set; }

        /// <summary>
        /// Наименование шаблона.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Статус использования.
        /// </summary>
        public virtual bool Enabled { get; set; }

        /// <summary>
        /// Максимальное кол-во АРМ-ов организации.
        /// </summary>
        /// <remarks>Может быть NULL.</remarks>
        public virtual int? UserAmount { get; set; }

        /// <summary>
        /// Максимальное кол-во ККМ организации.
        /// </summary>
        /// <remarks>Может быть NULL.</remarks>
        public virtual int? KKMAmount { get; set; }
    }
}
