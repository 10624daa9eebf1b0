/*
 * Entity context whose constructor fills Description, so every new instance starts with the same
 * fixed text.
 */
namespace com.aldalin.brasalor.Domain.Entities.EntityContexts
{
    /// <summary>
    /// Контекст области РМТС.
    /// </summary>
    public class HelpDeskAreaContext : EntityContext
    {
        public HelpDeskAreaContext()
        {
            Description = "Контекст сущностей РМТС";
        }
    }
}
