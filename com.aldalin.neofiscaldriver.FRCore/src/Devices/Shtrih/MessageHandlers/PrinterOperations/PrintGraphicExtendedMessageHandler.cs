/*
 * Handles command 0xC3 like command 0xC1, but with two-byte line numbers.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(0xC3, "Печать графики расширенная", "DEFAULT")]
    public class PrintGraphicExtendedMessageHandler : PrintGraphicMessageHandler
    {
        public PrintGraphicExtendedMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        /// <summary>
        /// Номер линии графики: 2 байта
        /// </summary>
        protected override int ReadLineNumber()
        {
            // PrintGraphicMessageHandler.FetchData calls this twice, so the start and end lines
            // take four bytes here instead of two. This allows line numbers up to 65535.
            return ParametersReader.ReadUInt16(2);
        }
    }
}
