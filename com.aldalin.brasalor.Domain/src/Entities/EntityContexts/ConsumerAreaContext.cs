/*
 * Entity context whose constructor fills Description, so every new instance starts with the same
 * fixed text.
 */
namespace com.aldalin.brasalor.Domain.Entities.EntityContexts
{
    /// <summary>
    /// Контекст области РМП.
    /// </summary>
    public class ConsumerAreaContext : EntityContext
    {
        public ConsumerAreaContext()
        {
            Description = "Контекст сущностей РМП";
        }
    }
}
