/*
 * Wraps one named counter row of type TCounter, loading it on first use and caching it for the
 * lifetime of this manager. Reads return the cached value. Every write goes through the Value
 * setter, which stores the value and saves the row, so a counter that is missing from the database
 * gets a row only on its first write or Reset.
 */
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    /// <summary>
    /// Именованный счетчик, хранимый в таблице Counter; до первой записи имеет значение по умолчанию
    /// </summary>
    public class CounterManager<TValue, TCounter> : ICounterManager
        where TCounter : AbstractCounter<TValue>, new()
    {
        private TCounter counter;

        public string Name { get; }

        private TValue DefaultValue { get; }

        public CounterManager(string name, TValue defaultValue)
        {
            Name = name;
            DefaultValue = defaultValue;
        }

        private TCounter COUNTER
        {
            get
            {
                if (counter == null)
                {
                    string name = Name;
                    // When no row matches, an unsaved counter holding DefaultValue is cached
                    // instead; SingleOrDefault fails if more than one row has this name.
                    counter = DbContext.Filter<TCounter>().SingleOrDefault(x => x.Name == name) ?? new TCounter { Name = name, Value = DefaultValue };
                }

                return counter;
            }
        }

        public TValue Value
        {
            get { return COUNTER.Value; }
            set
            {
                COUNTER.Value = value;
                DbContext.Save(COUNTER);
            }
        }

        object ICounterManager.Value
        {
            get { return Value; }
            // An unboxing cast, so the object must be exactly TValue; for example, a boxed int
            // fails when TValue is long.
            set { Value = (TValue) value; }
        }

        public void Reset()
        {
            Value = DefaultValue;
        }
    }
}
