/*
 * Returns the value of one money register, chosen by a request byte, in any work mode through a
 * password handler parameterised by Operator. The register number is read during FetchData, the
 * value is looked up once validation has succeeded, and the reply carries the error code, user
 * number and the value in hundredths.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers
{
	[Command(Command.MONEY_REG, "Запрос денежного регистра", "DEFAULT")]
	public class MoneyRegisterMessageHandler : PasswordRequiredMessageHandler<Operator>
	{
		public byte Number { get; set; }
		public decimal Value { get; set; }

		public MoneyRegisterMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
			WorkModes.AddItems(Mode.Values);
		}

		protected override void FetchData() {
			base.FetchData();
			Number = ParametersReader.ReadByte();
		}

		protected override void ValidationSuccessful() {
			base.ValidationSuccessful();
			// ReturnSuccessMessage writes Value, so it relies on this lookup having run.
			Value = Context.FiscalMemory.Registers.Money(Number).Value;
		}

		protected override CommonMessage ReturnSuccessMessage() {
			// Rounding to two places away from zero comes first, so 10.125 becomes 10.13 and is
			// written as 1013.
			return new CommonMessage(ReceivedMessage.Code, ParametersWriter.WriteByte(Error.ERR_00H.Code).WriteByte(User.Number)
				.WriteUInteger((ulong)(Math.Round(Value, 2, MidpointRounding.AwayFromZero) * 100), 6)
				.ToArray());
		}
	}
}
