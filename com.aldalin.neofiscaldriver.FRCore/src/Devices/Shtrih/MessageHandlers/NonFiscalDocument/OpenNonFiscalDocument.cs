/*
 * Handles command 0xE2, which opens a non-fiscal document, for a user checked against the operator
 * password. The constructor allows the command in every mode listed in Mode.Values.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.NonFiscalDocument
{
    [Command( 0xE2, "Открыть нефискальный документ", Model.DEFAULT)]
    public class OpenNonFiscalDocument : PasswordRequiredMessageHandler<Operator>
    {
        public OpenNonFiscalDocument(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.Values);
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // On success the reply is error code 00H followed by one byte, the number of the
            // operator held in User.
            return new CommonMessage(ReceivedMessage, Error.ERR_00H, new byte[] {this.User.Number});
        }

    }
}
