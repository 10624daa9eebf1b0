/*
 * Handles print-string command 0x17. It reads a flags byte and then the rest of the parameters as
 * text. It prints the text on the receipt tape in the Font property's font only when bit 1 of the
 * flags is set. The reply carries the zero error code whether or not anything was printed. A
 * subclass can override Font to reuse this parsing and printing with another font.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(0x17, "Печать строки", "DEFAULT")]
    public class PrintStringMessageHandler : BasePrintStringMessageHandler
    {
        public PrintStringMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        /// <summary>
        /// Шрифт строки
        /// </summary>
        protected virtual PrinterFont Font
        {
            // A subclass overriding this property changes the font SendCommand prints with,
            // without touching parameter parsing.
            get { return PrinterFont.NORMAL; }
        }

        protected override void FetchData()
        {
            base.FetchData();
            // The flags byte precedes the text, and the text is read to the end of the parameters,
            // so nothing can be read after it.
            Flags = ParametersReader.ReadByte();
            TextData = ParametersReader.ReadTextToEnd().NormalizeToText();
        }

        /// <summary>
        /// Печать на чековой ленте (бит 1 флагов)
        /// </summary>
        protected override FrCommandResult SendCommand()
        {
            if (Flags.Bit(1))
                Context.Printer.PrintFontString(Font, TextData);

            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }
    }
}
