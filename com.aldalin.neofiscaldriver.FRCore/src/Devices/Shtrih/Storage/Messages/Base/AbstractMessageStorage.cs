/*
 * Keeps handled message handlers in the order they were added and enumerates them in that same
 * order. The list is private, so callers change it only through Add, Remove and Clear, and Remove
 * is virtual for subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Messages.Base
{
    /// <summary>
    /// Хранилище обработанных сообщений в порядке поступления
    /// </summary>
    public abstract class AbstractMessageStorage : IEnumerable<AbstractMessageHandler>
    {
        private readonly List<AbstractMessageHandler> messageHandlers = new List<AbstractMessageHandler>();

        public AbstractMessageHandler First
        {
            // First and Last return null for an empty storage.
            get { return messageHandlers.FirstOrDefault(); }
        }

        public AbstractMessageHandler Last
        {
            get { return messageHandlers.LastOrDefault(); }
        }

        public int Count
        {
            get { return messageHandlers.Count; }
        }

        public T FirstOf<T>() where T : AbstractMessageHandler
        {
            // OfType also matches subclasses of T, so this returns the earliest handler of T or
            // any derived type, or null if there is none.
            return messageHandlers.OfType<T>().FirstOrDefault();
        }

        public void Add(AbstractMessageHandler messageHandler)
        {
            messageHandlers.Add(messageHandler);
        }

        public virtual void Remove(AbstractMessageHandler messageHandler)
        {
            // If the same handler was added twice, only its first occurrence is removed.
            messageHandlers.Remove(messageHandler);
        }

        public void Clear()
        {
            messageHandlers.Clear();
        }

        public IEnumerator<AbstractMessageHandler> GetEnumerator()
        {
            return messageHandlers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
