/*
 * Answers the emulator-type query in every work mode with a fixed identification: the command
 * code, a zero error code and a text naming the program with version 3.0.1.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers
{
	[Command(Command.EMULATOR_TYPE, "Тип эмулятора", "DEFAULT")]
	public class EmulatorTypeMessageHandler : AbstractMessageHandler
	{
        public EmulatorTypeMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
			WorkModes.AddItems(Mode.Values);
		}

		protected override CommonMessage ReturnSuccessMessage() {
		    var  version  = new Version("3.0.1");
			// Unlike the other replies here, the command code is written as the first payload byte
			// instead of being passed as a separate constructor argument.
			return new CommonMessage(ParametersWriter.WriteByte(ReceivedMessage.Code).WriteByte(Error.ERR_00H.Code).WriteText(
			    $@"Компьютерная система ""Программный Фискализатор"" версия {version}").ToArray());
		}
	}
}
