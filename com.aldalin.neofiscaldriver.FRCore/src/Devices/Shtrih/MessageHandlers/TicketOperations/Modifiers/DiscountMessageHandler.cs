/*
 * Handles the discount command through the shared modifier parsing, validation and buffering, and
 * differs from the markup handler only in the modifier kind it reports and in turning the parsed
 * amount into a negative effect on the receipt.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers {

    [Command(0x86, "Скидка", "DEFAULT")]
    public class DiscountMessageHandler: BaseModifierMessageHandler {

        public override ModifierType ModifierType {
            get {
                return ModifierType.DISCOUNT;
            }
        }

        /// <summary>
        /// The amount is parsed from an unsigned value, so negating it makes the discount lower the
        /// total: a parsed 10.00 becomes -10.00.
        /// </summary>
        public override decimal AffectedAmount {
            get {
                return -Amount;
            }
        }

        public DiscountMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage) {}

    }

}
