namespace com.aldalin.brasalor.Domain.Entities.EntityContexts
{
    /// <summary>
    /// Абстрактный контекст сущностей.
    /// </summary>
    public abstract class EntityContext : AbstractDataObject
    {
        /// <summary>
        /// Описание контекста.
        /// </summary>
        public virtual string Description { get; set; }
    }
}
