/*
 * Handles command 0x20, which is accepted only in MODE_7 and needs a system administrator
 * password. After the base class has read its fields, one byte is read from the parameters as
 * Position. The reply carries ERR_00H and no payload. MODE_7 is the mode the 0x27 reset handler
 * sets on success, so that command must come first.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.NON_DEFAULT_SCHEME.ADK
{
    [Command(0x20, "Запись положения десятичной точки", "ADK")]
    public class WriteDecimalPointPositionMessageHandler : PasswordRequiredMessageHandler<SystemAdministrator>
    {
        /// <summary>
        /// Holds the single raw byte taken from the request; the handler applies no range check to
        /// it.
        /// </summary>
        public byte Position { get; private set; }

        public WriteDecimalPointPositionMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            WorkModes.Add(Mode.MODE_7);
        }

        protected override void FetchData()
        {
            // The base read must run first because ParametersReader is read in sequence, so the
            // position byte follows whatever the base consumes; swapping the two would read the
            // wrong offset.
            base.FetchData();

            Position = ParametersReader.ReadByte();
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage, Error.ERR_00H);
        }
    }
}
