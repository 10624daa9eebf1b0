/*
 * Answers command 0x1A of the QUANERIA scheme with a reply built here in place of the base
 * money-register handler's reply. The reply holds the ERR_00H code, the current user's number and
 * a zero written with width 6. Everything else about the command comes from the base class, so the
 * reply carries no register value, only that zero.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items;
using System.Linq;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.NON_DEFAULT_SCHEME.QUANERIA
{
    [Command(0x1A, "Запрос денежного регистра", "QUANERIA")]
    public class MoneyRegisterMessageHandler : com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.MoneyRegisterMessageHandler
    {
        public MoneyRegisterMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage.Code,ParametersWriter
                .WriteByte(Error.ERR_00H.Code)
                .WriteByte(User.Number)
                .WriteUInteger(0,6)
                .ToArray());
        }
    }
};
