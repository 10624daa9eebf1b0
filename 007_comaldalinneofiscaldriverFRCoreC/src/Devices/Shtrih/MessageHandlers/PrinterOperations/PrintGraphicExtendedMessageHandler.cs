using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(0xC3, "Печать графики расширенная", "DEFAULT")]
    public class PrintGraphicExtendedMessageHandler : BasePrintGraphicMessageHandler
    {
        public int StartLine { get; private set; }

        public int EndLine { get; private set; }

        public PrintGraphicExtendedMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void FetchData()
        {
            base.FetchData();
            StartLine = ParametersReader.ReadUInt16(2);
            EndLine = ParametersReader.ReadUInt16(2);
        }

        protected override FrCommandResult SendCommand()
        {
            Context.Printer.PrintGraphic(Context.GraphicStorage.Get(StartLine, EndLine));
            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }
    }
}
