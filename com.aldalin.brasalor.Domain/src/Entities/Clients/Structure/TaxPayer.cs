using System.Collections.Generic;
using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using com.aldalin.brasalor.Domain.Entities.Users;

namespace com.aldalin.brasalor.Domain.Entities.Clients.Structure
{
    /// <summary>
    /// Сущность "Налогоплательщик (Юр.лицо)".
    /// </summary>
    /// <seealso cref="EntityContext">Контекст сущностей</seealso>
    public class TaxPayer : AbstractDataObject, IHasEntityContext, IEnableable
    {
        /// <summary>
        /// Контекст сущностей.
        /// </summary>
        public virtual EntityContext EntityContext { get; set; }

        /// <summary>
        /// БИН.
        /// </summary>
        public virtual string BIN { get; set; }

        /// <summary>
        /// РНН.
        /// </summary>
        public virtual string RNN { get; set; }

        /// <summary>
        /// Наименование юр.лица.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Адрес юр.лица.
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

        /// <summary>
        /// Колекция АРМ РМНИ.
        /// </summary>
        public virtual IList<TaxationAreaUser> Users { get; set; }
    }
}
