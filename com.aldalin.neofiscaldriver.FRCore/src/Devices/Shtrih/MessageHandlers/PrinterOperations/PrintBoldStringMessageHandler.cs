/*
 * Handles command 0x12 in the same way as the plain string-printing handler it extends, except
 * that the Font it reports is BOLD.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(0x12, "Печать жирной строки", "DEFAULT")]
    public class PrintBoldStringMessageHandler : PrintStringMessageHandler
    {
        public PrintBoldStringMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        /// <summary>
        /// This is the only override; reading, validation and printing all come from
        /// PrintStringMessageHandler.
        /// </summary>
        protected override PrinterFont Font
        {
            get { return PrinterFont.BOLD; }
        }
    }
}
