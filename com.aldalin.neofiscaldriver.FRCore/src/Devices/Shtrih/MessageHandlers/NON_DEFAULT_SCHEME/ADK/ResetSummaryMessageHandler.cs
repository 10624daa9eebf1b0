/*
 * Handles command 0x27 for a system administrator password holder, accepted only while the device
 * is in MODE_4. It changes no stored data itself: on success it sets the next mode to MODE_7 and
 * replies with ERR_00H. MODE_7 is the one mode in which the decimal point write command below is
 * accepted.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.NON_DEFAULT_SCHEME.ADK
{
    [Command(0x27, "Общее гашение", "ADK")]
    public class ResetSummaryMessageHandler : PasswordRequiredMessageHandler<SystemAdministrator>
    {
        public ResetSummaryMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            // MODE_4 is the only mode this handler adds to WorkModes.
            WorkModes.Add(Mode.MODE_4);
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // NextMode is set only on the success path, so a command that fails leaves the mode
            // unchanged as far as this handler is concerned.
            NextMode = Mode.MODE_7;

            return new CommonMessage(ReceivedMessage, Error.ERR_00H);
        }
    }
}
