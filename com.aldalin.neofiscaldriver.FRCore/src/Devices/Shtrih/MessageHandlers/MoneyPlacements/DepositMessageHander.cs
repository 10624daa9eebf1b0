/*
 * Handles command 80, which records cash put into the till. It only reports DEPOSIT as its
 * placement type, and MoneyPlacementMessageHandler does the reading, the checks and the reply.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.MoneyPlacements.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.MoneyPlacements {

    [Command(80, "Внесение", "DEFAULT")]
    public class DepositMessageHander : MoneyPlacementMessageHandler {

        /// <summary>
        /// The shared base logic reads this value to choose the deposit direction.
        /// </summary>
        public override MoneyPlacementType MoneyPlacementType {
            get { return MoneyPlacementType.DEPOSIT; }
        }

        public DepositMessageHander(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
        }
    }
}
