using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.Collections
{
    /// <summary>
    /// Связный список с поиском первого элемента заданного типа
    /// </summary>
    public class ExtendedLinkedList<T> : LinkedList<T>
    {
        public TItem FirstOf<TItem>() where TItem : T
        {
            return this.OfType<TItem>().FirstOrDefault();
        }
    }
}
