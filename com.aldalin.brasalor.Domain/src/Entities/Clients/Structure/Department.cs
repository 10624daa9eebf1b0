using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using com.aldalin.brasalor.Domain.Entities.Others;

namespace com.aldalin.brasalor.Domain.Entities.Clients.Structure
{
    /// <summary>
    /// Сущность "Отделение/ИП".
    /// </summary>
    /// <seealso cref="EntityContext">Контекст сущностей</seealso>
    public class Department : AbstractDataObject, IHasEntityContext, IEnableable
    {
        /// <summary>
        /// Контекст сущностей.
        /// </summary>
        public virtual EntityContext EntityContext { get; set; }

        /// <summary>
        /// <param name="TaxPayer">Налогоплательщик.</param>
        /// </summary>
        public virtual TaxPayer TaxPayer { get; set; }

        /// <summary>
        /// Код отделения.
        /// </summary>
        public virtual string Code { get; set; }

        /// <summary>
        /// Наименование отделения.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Налогообложение.
        /// </summary>
        public virtual Taxation Taxation { get; set; }

        /// <summary>
        /// Адрес отделения.
        /// </summary>
        public virtual string Address { get; set; }

        /// <summary>
        /// Контактная информация.
        /// </summary>
        public virtual string ContactInformation { get; set; }

        /// <summary>
        /// Статус использования.
        /// </summary>
        public virtual bool Enabled { get; set; }
    }
}
