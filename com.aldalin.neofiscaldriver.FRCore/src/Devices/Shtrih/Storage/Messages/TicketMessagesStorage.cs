/*
 * Holds one ticket's message handlers in order and derives ticket facts from them. The open-ticket
 * handler counts only when it comes first and the close-ticket handler only when it comes last,
 * while trade and modifier handlers anywhere supply the operation count and the total. Open, Close
 * and Cancel each empty the storage and set IsOpen, and removing the last handler also clears
 * IsOpen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Messages.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Messages
{
    public class TicketMessagesStorage : AbstractMessageStorage
    {
        public OperationType OperationType
        {
            get
            {
                // Falls back from the open-ticket handler to the first trade handler, and yields
                // null when neither exists.
                if (HasOpenTicket) return OpenTicket.OperationType;

                var firstOf = FirstOf<BaseTradeMessageHandler>();
                return firstOf != null ? firstOf.OperationType : null;
            }
        }

        public OpenTicketMessageHandler OpenTicket
        {
            // Yields null whenever the first stored handler is of another type, which makes
            // HasOpenTicket false.
            get { return First as OpenTicketMessageHandler; }
        }

        public CloseTicketMessageHandler CloseTicket
        {
            get { return Last as CloseTicketMessageHandler; }
        }

        public short OperationsCount
        {
            get
            {
                // The cast to short is unchecked by default, so more than 32767 trade handlers
                // would wrap to a negative count.
                return (short)this
                    .OfType<BaseTradeMessageHandler>()
                    .Count();
            }
        }

        public decimal TotalAmount
        {
            get
            {
                // For example, trades of 100 and 50 with a modifier reporting -15 give 135.
                return this.OfType<BaseTradeMessageHandler>().Sum(x => x.AffectedAmount) +
                       this.OfType<BaseModifierMessageHandler>().Sum(x => x.AffectedAmount);
            }
        }

        public bool IsOpen { get; private set; }

        public bool HasOpenTicket
        {
            get { return OpenTicket != null; }
        }

        public bool HasCloseTicket
        {
            get { return CloseTicket != null; }
        }

        public bool HasTraderOperations
        {
            get { return FirstOf<BaseTradeMessageHandler>() != null; }
        }

        public void Open()
        {
            IsOpen = true;
            Clear();
        }

        public void Close()
        {
            IsOpen = false;
            Clear();
        }

        public void Cancel()
        {
            // Cancel discards the handlers exactly as Close does.
            Close();
        }

        public override void Remove(AbstractMessageHandler messageHandler)
        {
            base.Remove(messageHandler);
            // Keeps the storage from staying open once its last handler has been removed.
            if (Count == 0) IsOpen = false;
        }
    }
}
