/*
 * Answers command 0x1B of the QUANERIA scheme with a reply built here in place of the base
 * operational-register handler's reply, and inherits everything else.
 */
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.NON_DEFAULT_SCHEME.QUANERIA
{
    [Command(0x1B, "Запрос операционного регистра", "QUANERIA")]
    public class OperationalRegisterMessageHandler :
        com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.OperationalRegisterMessageHandler
    {
        public OperationalRegisterMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // The body is ERR_00H, the user's number and a zero of width 2. Whatever register was
            // asked for, the value sent is zero, as in the money-register reply but with a
            // narrower width.
            return new CommonMessage(ReceivedMessage.Code, ParametersWriter
                .WriteByte(Error.ERR_00H.Code)
                .WriteByte(User.Number)
                .WriteUInteger(0, 2)
                .ToArray());
        }
    }
};
