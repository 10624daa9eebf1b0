/*
 * Handles command 81, which records cash taken out of the till. It only reports WITHDRAWL as its
 * placement type, and MoneyPlacementMessageHandler does the reading, the checks and the reply.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.MoneyPlacements.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.MoneyPlacements {

    [Command(81, "Выплата", "DEFAULT")]
    public class WithdrawalMessageHander : MoneyPlacementMessageHandler {

        /// <summary>
        /// The shared base logic reads this value to choose the withdrawal direction.
        /// </summary>
        public override MoneyPlacementType MoneyPlacementType {
            get { return MoneyPlacementType.WITHDRAWL; }
        }

        public WithdrawalMessageHander(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
        }
    }
}
