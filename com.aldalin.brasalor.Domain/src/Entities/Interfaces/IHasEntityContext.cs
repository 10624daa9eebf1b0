/*
 * Lets an entity expose an EntityContext that callers can read and replace.
 */
using com.aldalin.brasalor.Domain.Entities.EntityContexts;

namespace com.aldalin.brasalor.Domain.Entities.Interfaces
{
    public interface IHasEntityContext
    {
        EntityContext EntityContext { get; set; }
    }
}
