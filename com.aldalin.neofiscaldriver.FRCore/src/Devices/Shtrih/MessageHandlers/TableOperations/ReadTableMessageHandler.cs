/*
 * Answers command 0x1F by reading the raw bytes of one table field and returning them after a zero
 * error code. The command is accepted in every work mode. The field is located by the base class.
 * Its value is read once validation succeeds and held until the success reply is built.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations
{
    [Command(0x1F, "Чтение таблицы", "DEFAULT")]
    public class ReadTableMessageHandler : BaseIOTableOperationMessageHandler
    {
        private byte[] result;

        public ReadTableMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.Values);
        }

        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();
            // The bytes are captured here because the reply is built in a later, separate call.
            result = Field.ReadValue();
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage, Error.ERR_00H, result);
        }
    }
}
