/*
 * Handles the date-programming command in MODE_4, MODE_7 or MODE_9 through a password handler
 * parameterised by SystemAdministrator. After the base fields it reads day, month and year as
 * single bytes. Once validation succeeds it moves the device to MODE_6 and answers with a success
 * code. MODE_6 is the only mode ConfirmDateMessageHandler accepts, so the date is confirmed by
 * that handler in a second step.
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
	[Command(Command.SET_DATE, "Программирование даты", "DEFAULT")]
    public class SetDateMessageHandler : PasswordRequiredMessageHandler<SystemAdministrator>
    {
		public byte Day { get; private set; }
		public byte Month { get; private set; }
		public byte Year { get; private set; }

		public SetDateMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
			WorkModes.AddItem(Mode.MODE_4).AddItem(Mode.MODE_7).AddItem(Mode.MODE_9);
		}

		protected override void FetchData() {
			base.FetchData();
			Day = ParametersReader.ReadByte();
			Month = ParametersReader.ReadByte();
			Year = ParametersReader.ReadByte();
		}

		protected override void ValidationSuccessful() {
			base.ValidationSuccessful();
			NextMode = Mode.MODE_6;
		}

		protected override CommonMessage ReturnSuccessMessage() {
			return new CommonMessage(ReceivedMessage, Error.ERR_00H);
		}
	}
}
