/*
 * Handles command 0xE0 of the QUANERIA scheme for an operator whose password check comes from the
 * base handler, and on success answers with a single byte.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.NON_DEFAULT_SCHEME.QUANERIA
{
    [Command(0xE0, "Открыть смену", "QUANERIA")]
    public class OpenSessionMessageHandler : PasswordRequiredMessageHandler<Operator>
    {
        public OpenSessionMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            // MODE_4 is added to WorkModes in the constructor, so it is already in the list when
            // the base class processes the message.
            WorkModes.AddItem(Mode.MODE_4);
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // The reply body is only the user's number, with no leading error byte, unlike the
            // register replies of this scheme, which start with ERR_00H.
            return new CommonMessage(ReceivedMessage.Code, new[] {User.Number});
        }
    }
};
