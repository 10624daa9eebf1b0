/*
 * Handles any command without a dedicated handler and accepts it in every work mode. It logs the
 * command code and its parameters as hex. It then returns an UnsupportedMessage carrying the
 * received code.
 */
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using System.Linq;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers
{
    public class UnsupportedMessageHandler : AbstractMessageHandler
    {
        public UnsupportedMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.Values);
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // Parameters are joined as two-digit hex followed by a space, then trimmed. For
            // example, bytes 01 AB give "01 AB", and no parameters give an empty string.
            Log.Debug("Вызвана не поддерживаемая команда '{0}' с параметрами '{1}'", ReceivedMessage.Code.ToString("X2"), ReceivedMessage.Parameters.Aggregate(string.Empty, (result, x) => result + x.ToString("X2") + " ").Trim());
            return new UnsupportedMessage(ReceivedMessage.Code);
        }
    }
}
