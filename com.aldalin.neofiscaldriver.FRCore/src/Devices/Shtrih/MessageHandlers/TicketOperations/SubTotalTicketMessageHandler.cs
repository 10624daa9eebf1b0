/*
 * Handles command 0x89, which is accepted in the open ticket modes and reports the current ticket
 * total. When validation passes, the total is read from Context.Ticket. The reply holds the user
 * number byte followed by the total in hundredths as a five byte unsigned integer.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations
{
    [Command(0x89, "Подытог чека", "DEFAULT")]
    public class SubTotalTicketMessageHandler : TicketMessageHandler
    {
        /// <summary>
        /// Copied at the moment validation succeeds, so the value is a snapshot of the ticket total
        /// and later changes to the ticket do not affect it.
        /// </summary>
        public Decimal SubTotal { get; private set; }

        public SubTotalTicketMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.MODS_OPEN_TICKET);
        }

        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();

            SubTotal = Context.Ticket.TotalAmount;
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // Example: a total of 123.45 becomes 12345 before it is written. The decimal to ulong
            // cast truncates, so 12.345 becomes 1234. A negative total makes the cast throw
            // OverflowException.
            return
                new CommonMessage(ReceivedMessage, Error.ERR_00H,
                    ParametersWriter.WriteByte(User.Number)
                                    .WriteUInteger((ulong)(SubTotal * 100), 5).ToArray());
        }
    }
}
