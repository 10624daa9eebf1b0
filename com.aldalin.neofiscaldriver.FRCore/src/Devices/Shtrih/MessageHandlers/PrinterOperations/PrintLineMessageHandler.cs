/*
 * Handles command 0xC5: prints one line of graphic data a given number of times.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(0xC5, "Печать линии", "DEFAULT")]
    public class PrintLineMessageHandler : BasePrintGraphicMessageHandler
    {
        public short RepeatCount { get; private set; }

        public byte[] GraphicInfo { get; private set; }

        public PrintLineMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void FetchData()
        {
            base.FetchData();
            // A two-byte signed repeat count comes first. Every remaining byte is then taken as
            // the line's graphic data, so the count must be read before ReadBytesToEnd.
            RepeatCount = ParametersReader.ReadInt16(2);
            GraphicInfo = ParametersReader.ReadBytesToEnd();
        }

        protected override FrCommandResult SendCommand()
        {
            // Both values go to PrintLine unchanged, and success is returned once it returns.
            Context.Printer.PrintLine(RepeatCount, GraphicInfo);
            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }
    }
}
