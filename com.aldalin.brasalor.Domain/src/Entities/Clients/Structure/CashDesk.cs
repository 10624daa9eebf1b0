using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using com.aldalin.brasalor.Domain.Entities.KKMs;
using com.aldalin.brasalor.Domain.Entities.Others;

namespace com.aldalin.brasalor.Domain.Entities.Clients.Structure
{
    /// <summary>
    /// Сущность "Касса".
    /// </summary>
    /// <seealso cref="EntityContext">Контекст сущностей</seealso>
    public class CashDesk : AbstractDataObject, IHasEntityContext, IEnableable
    {
        /// <summary>
        /// Контекст сущностей.
        /// </summary>
        public virtual EntityContext EntityContext { get; set; }

        /// <summary>
        /// Отделение/ИП.
        /// </summary>
        public virtual Department Department { get; set; }

        /// <summary>
        /// Код кассы.
        /// </summary>
        public virtual string Code { get; set; }

        /// <summary>
        /// Наименование кассы.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Налогообложение.
        /// </summary>
        public virtual Taxation Taxation { get; set; }

        /// <summary>
        /// Адрес кассы.
        /// </summary>
        public virtual string Address { get; set; }

        /// <summary>
        /// Краткий адрес кассы.
        /// </summary>
        public virtual string ShortAddress { get; set; }
        
        /// <summary>
        /// Статус использования.
        /// </summary>
        public virtual bool Enabled { get; set; }

        /// <summary>
        /// ККМ.
        /// </summary>
        public virtual KKM KKM {get; set;}
    }
}
