using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Interfaces;

namespace com.aldalin.brasalor.Domain.Entities.Clients.Structure
{
    /// <summary>
    /// Сущность "Кассовое окно".
    /// </summary>
    /// <seealso cref="EntityContext">Контекст сущностей</seealso>
    public class CashierWindow : AbstractDataObject, IHasEntityContext, IEnableable
    {
        /// <summary>
        /// Контекст сущностей.
        /// </summary>
        public virtual EntityContext EntityContext { get; set; }

        /// <summary>
        /// Касса.
        /// </summary>
        public virtual CashDesk CashDesk { get; set; }

        /// <summary>
        /// Код кассового окна.
        /// </summary>
        public virtual string Code { get; set; }

        /// <summary>
        /// Наименование кассового окна.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Статус использования.
        /// </summary>
        public virtual bool Enabled { get; set; }

    }
}
