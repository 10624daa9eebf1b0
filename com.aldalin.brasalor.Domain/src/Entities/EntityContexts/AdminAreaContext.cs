/*
 * Entity context whose constructor fills Description, so every new instance starts with the same
 * fixed text.
 */
namespace com.aldalin.brasalor.Domain.Entities.EntityContexts
{
    /// <summary>
    /// Контекст области РМАС.
    /// </summary>
    public class AdminAreaContext : EntityContext
    {
        public AdminAreaContext()
        {
            Description = "Контекст сущностей РМАС";
        }
    }
}
