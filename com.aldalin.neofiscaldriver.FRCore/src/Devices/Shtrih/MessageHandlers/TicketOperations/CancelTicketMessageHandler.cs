/*
 * Cancels the open ticket and is registered for the open-ticket modes. After base validation it
 * picks the next mode from the work session, cancels the context ticket and clears the bill
 * printer helper. It replies with the zero error code and the user number.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations
{
    /// <summary>
    /// Аннулирование чека: фискальная память отмечает отмену в сабрутине чека, здесь чек закрывается без печати
    /// </summary>
    [Command(Command.CancelCheck, "Аннулирование чека", "DEFAULT")]
    public class CancelTicketMessageHandler : TicketMessageHandler
    {
        public CancelTicketMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.MODS_OPEN_TICKET);
        }

        protected override void ValidationSuccessful()
        {
            // Base validation runs first. The next mode then follows the work session: closed
            // gives mode 4, open gives mode 2, otherwise mode 3.
            base.ValidationSuccessful();

            // аннулированный первый чек смены смену не открывает
            NextMode = Context.FiscalMemory.WorkSession.IsClosed ? Mode.MODE_4 : Context.FiscalMemory.WorkSession.IsOpen ? Mode.MODE_2 : Mode.MODE_3;
            Context.Ticket.Cancel();
            // Clearing comes after the cancel so the helper holds nothing gathered for the
            // cancelled ticket.
            Context.BillPrinterHelper.Clear();
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage, Error.ERR_00H, User.Number);
        }
    }
}
