/*
 * Handles the time-programming command in MODE_4, MODE_7 or MODE_9 through a password handler
 * parameterised by SystemAdministrator. After the base fields it reads hours, minutes and seconds
 * as one byte each, and answers with a success code built from the received message.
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
	[Command(Command.SET_TIME, "Программирование времени", "DEFAULT")]
	public class SetTimeMessageHandler : PasswordRequiredMessageHandler<SystemAdministrator>
	{
		public byte Hours { get; private set; }
		public byte Minutes { get; private set; }
		public byte Seconds { get; private set; }

		public SetTimeMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
			WorkModes.AddItem(Mode.MODE_4).AddItem(Mode.MODE_7).AddItem(Mode.MODE_9);
		}

		protected override void FetchData() {
			base.FetchData();
			Hours = ParametersReader.ReadByte();
			Minutes = ParametersReader.ReadByte();
			Seconds = ParametersReader.ReadByte();
		}

		/// <summary>
		/// There is no ValidationSuccessful override here, so unlike date programming this command
		/// sets no next mode and has no confirmation step.
		/// </summary>
		protected override CommonMessage ReturnSuccessMessage() {
			return new CommonMessage(ReceivedMessage, Error.ERR_00H);
		}
	}
}
