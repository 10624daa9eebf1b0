/*
 * Handles command 0xC2. It takes five bytes of barcode data from the parameters and passes them
 * unchanged to the printer's barcode routine.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(0xC2, "Печать штрих-кода", "DEFAULT")]
    public class PrintBarcodeMessageHandler : BasePrintGraphicMessageHandler
    {
        /// <summary>
        /// Штрих-код EAN-13 (5 байт)
        /// </summary>
        public byte[] BarCode { get; private set; }

        public PrintBarcodeMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void FetchData()
        {
            base.FetchData();
            // Exactly five bytes are read after the bases' fields; this handler reads nothing
            // after them.
            BarCode = ParametersReader.ReadBytes(5);
        }

        protected override FrCommandResult SendCommand()
        {
            Context.Printer.PrintBarcode(BarCode);
            // Success is reported only after PrintBarcode returns. The five bytes are not
            // converted or checked in this method.
            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }
    }
}
