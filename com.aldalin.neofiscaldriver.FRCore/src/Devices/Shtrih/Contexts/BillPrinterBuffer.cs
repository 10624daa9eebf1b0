/*
 * Collects message handlers to print in a bill body. Each enumeration skips handlers whose
 * AlreadyIncludedInBill flag is set, so the same buffer can yield fewer items as those flags
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts
{
    /// <summary>
    /// Сообщения, печатаемые в теле чека; перечисляются те, что еще не включены в чек иначе
    /// </summary>
    public class BillPrinterBuffer : IEnumerable<AbstractMessageHandler>
    {
        private readonly List<AbstractMessageHandler> messageHandlers = new List<AbstractMessageHandler>();

        /// <summary>
        /// The constraint lets only IBillIncludable handlers in, and the cast in GetEnumerator
        /// depends on that.
        /// </summary>
        public void Add<T>(T messageHandler) where T : AbstractMessageHandler, IBillIncludable
        {
            messageHandlers.Add(messageHandler);
        }

        public void Clear()
        {
            messageHandlers.Clear();
        }

        public IEnumerator<AbstractMessageHandler> GetEnumerator()
        {
            // The filter runs lazily, each time the buffer is enumerated.
            return messageHandlers.Where(x => !((IBillIncludable)x).AlreadyIncludedInBill).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
