/*
 * Entity context that also links to a ClientEntity; the constructor sets only the inherited
 * Description to fixed text, and ClientEntity stays null until it is assigned.
 */
using com.aldalin.brasalor.Domain.Entities.Clients;

namespace com.aldalin.brasalor.Domain.Entities.EntityContexts
{
    /// <summary>
    /// Контекст области РМКС.
    /// </summary>
    public class ClientAreaContext : EntityContext
    {
        /// <summary>
        /// Сущность родительского объекта эквайринга в контексте 'РМКС'.
        /// </summary>
        public virtual ClientEntity ClientEntity { get; set; }

        public ClientAreaContext()
        {
            Description = "Контекст сущностей РМКС";
        }
    }
}
