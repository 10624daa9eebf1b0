/*
 * Answers command 0x13 by playing the host's system beep and replying with a zero error code and
 * the operator's number. The command is accepted in every work mode.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using System.Media;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers
{
    [Command(0x13, "Гудок", "DEFAULT")]
    public class BeepMessageHandler : PasswordRequiredMessageHandler<Operator>
    {
        public BeepMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.Values);
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // The sound is played inside the success reply builder, so it is heard only when the
            // success reply is actually built.
            SystemSounds.Beep.Play();
            return new CommonMessage(ReceivedMessage, Error.ERR_00H, User.Number);
        }
    }
}
