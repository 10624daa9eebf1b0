using System;

namespace com.aldalin.brasalor.Commons.DataCache
{
    public interface IDataCache<out T>
    {
        T Value { get; }

        /// <summary>Whether the initializer has made a value yet (a value that failed to be made does not count).</summary>
        bool HasValue { get; }
    }

    /// <summary>
    /// A value made by its initializer on first read and kept: for ever, or for the given interval after
    /// which the next read makes it anew (e.g. a device status read at most every 500 ms).
    /// </summary>
    public class DataCache<T> : IDataCache<T>
    {
        private readonly object syncRoot = new object();

        private readonly Func<T> valueInitializer;

        private readonly TimeSpan? interval;

        private bool hasValue;

        private DateTime fetchedAt;

        private T value;

        public DataCache(Func<T> valueInitializer)
        {
            this.valueInitializer = valueInitializer;
        }

        public DataCache(double intervalMilliseconds, Func<T> valueInitializer) : this(valueInitializer)
        {
            interval = TimeSpan.FromMilliseconds(intervalMilliseconds);
        }

        public bool HasValue
        {
            get { return hasValue; }
        }

        public T Value
        {
            get
            {
                lock (syncRoot)
                {
                    if (!hasValue || (interval.HasValue && DateTime.UtcNow - fetchedAt >= interval.Value))
                    {
                        value = valueInitializer();
                        fetchedAt = DateTime.UtcNow;
                        hasValue = true;
                    }
                    return value;
                }
            }
        }
    }
}
