/*
 * One empty context subclass exists per area; UserRole stores their simple type names in
 * EntityContextName, so renaming a subclass changes those stored names.
 */
using com.aldalin.brasalor.Commons.Interfaces;

namespace com.aldalin.brasalor.Domain.Entities.EntityContexts
{
    public abstract class EntityContext : AbstractDataObject, IQueryableObject
    {
    }

    public class AdminAreaContext : EntityContext
    {
    }

    public class ClientAreaContext : EntityContext
    {
    }

    public class TaxationAreaContext : EntityContext
    {
    }

    public class HelpDeskAreaContext : EntityContext
    {
    }
}
