/*
 * Handles the date-confirmation command through a password handler parameterised by
 * SystemAdministrator. It is accepted only in MODE_6, reads three date bytes after the base
 * class's own fields, and on success switches the device to MODE_4 and answers with a bare success
 * code. It is the second step after SetDateMessageHandler, which is what moves the device into
 * MODE_6.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers
{
	[Command(Command.CONFIRM_DATE, "Подтверждение программирования даты", "DEFAULT")]
    public class ConfirmDateMessageHandler : PasswordRequiredMessageHandler<SystemAdministrator>
    {
		public byte Day { get; private set; }
		public byte Month { get; private set; }
		public byte Year { get; private set; }

		public ConfirmDateMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
			// MODE_6 is the only accepted mode, and SetDateMessageHandler is the handler in this
			// document that sets it as the next mode.
			WorkModes.AddItem(Mode.MODE_6);
		}

		protected override void FetchData() {
			base.FetchData();
			Day = ParametersReader.ReadByte();
			Month = ParametersReader.ReadByte();
			Year = ParametersReader.ReadByte();
		}

		protected override void ValidationSuccessful() {
			base.ValidationSuccessful();
			NextMode = Mode.MODE_4;
		}

		protected override CommonMessage ReturnSuccessMessage() {
			return new CommonMessage(ReceivedMessage, Error.ERR_00H);
		}
	}
}
