using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers
{
    /// <summary>
    /// Добавление элементов в набор с возвратом самого набора (для цепочек вызовов)
    /// </summary>
    public static class CollectionExtensions
    {
        public static HashSet<T> AddItem<T>(this HashSet<T> source, T item)
        {
            source.Add(item);
            return source;
        }

        public static HashSet<T> AddItems<T>(this HashSet<T> source, IEnumerable<T> items)
        {
            source.UnionWith(items);
            return source;
        }
    }
}
