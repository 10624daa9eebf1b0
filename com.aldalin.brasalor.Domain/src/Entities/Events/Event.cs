using System;

namespace com.aldalin.brasalor.Domain.Entities.Events
{
    /// <summary>
    /// Сущность "Событие".
    /// </summary>
    public class Event : AbstractDataObject
    {
        /// <summary>
        /// Тип события.
        /// </summary>
        public virtual string EventType { get; set; }

        /// <summary>
        /// Время события.
        /// </summary>
        public virtual DateTime CreationDateTime { get; set; }

        /// <summary>
        /// Контекст события.
        /// </summary>
        public virtual string Context { get; set; }
    }
}
