using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters.Base
{
    /// <summary>
    /// Именованный счетчик (таблица Counter, тип счетчика - в столбце Type)
    /// </summary>
    public abstract class AbstractCounter<TValue> : AbstractEntity
    {
        public virtual string Name { get; set; }

        public virtual TValue Value { get; set; }
    }
}
