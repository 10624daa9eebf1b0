using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Commons.Reflections.PropertyValues.Comparing
{
    /// <summary>
    /// Remembers the values of named criteria of an object and tells, on each TrackChanges, which of them
    /// changed since the previous call.
    /// </summary>
    public class ChangeTracker<T>
    {
        private readonly List<KeyValuePair<string, Func<T, object>>> criteria = new List<KeyValuePair<string, Func<T, object>>>();

        private Dictionary<string, object> lastValues;

        public ChangeTracker<T> AddCriteria(string name, Func<T, object> valueProvider)
        {
            criteria.Add(new KeyValuePair<string, Func<T, object>>(name, valueProvider));
            return this;
        }

        /// <summary>"Name: old -> new" lines of the criteria that changed (all of them on the first call), or null.</summary>
        public string TrackChanges(T source)
        {
            var values = criteria.ToDictionary(x => x.Key, x => x.Value(source));
            var previous = lastValues;
            lastValues = values;
            var changes = criteria
                .Select(x => x.Key)
                .Where(x => previous == null || !Equals(previous[x], values[x]))
                .Select(x => string.Format("{0}: {1} -> {2}", x, previous == null ? "?" : Convert.ToString(previous[x]), Convert.ToString(values[x])))
                .ToList();
            return changes.Count == 0 ? null : string.Join(Environment.NewLine, changes);
        }
    }
}
