/*
 * Entity context whose constructor fills Description, so every new instance starts with the same
 * fixed text.
 */
namespace com.aldalin.brasalor.Domain.Entities.EntityContexts
{
    /// <summary>
    /// Контекст области РМНИ.
    /// </summary>
    public class TaxationAreaContext : EntityContext
    {
        public TaxationAreaContext()
        {
            Description = "Контекст сущностей РМНИ";
        }
    }
}
