/*
 * Handles the markup command through the same shared modifier steps as the discount handler,
 * reporting the markup kind and passing the parsed amount through unchanged as its effect on the
 * receipt.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers {

    [Command(0x87, "Надбавка", "DEFAULT")]
    public class MarkupMessageHandler: BaseModifierMessageHandler {

        public override ModifierType ModifierType {
            get {
                return ModifierType.MARKUP;
            }
        }

        /// <summary>
        /// Unlike the discount, the effect keeps the sign of the parsed amount, so a parsed 10.00
        /// adds 10.00 to the receipt.
        /// </summary>
        public override decimal AffectedAmount {
            get {
                return Amount;
            }
        }

        public MarkupMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage) {}

    }

}
