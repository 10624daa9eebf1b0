/*
 * Handles command 0x2F, the font-selecting variant of string printing. Its parameters are a flags
 * byte, a font number byte and then the text to the end. The text is printed on the receipt tape
 * only when bit 1 of the flags is set. The font number is mapped to a printer font through
 * Context.EmulatorFonts at print time, and success is reported even when bit 1 is clear.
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
    [Command(0x2F, "Печать строки данным шрифтом", "DEFAULT")]
    public class PrintStringWithSpecialFontMessageHandler : BasePrintStringMessageHandler
    {
        public byte FontNumber { get; private set; }

        public PrintStringWithSpecialFontMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void FetchData()
        {
            base.FetchData();
            Flags = ParametersReader.ReadByte();
            // The font number sits between the flags and the text, so these three reads must stay
            // in this order.
            FontNumber = ParametersReader.ReadByte();
            TextData = ParametersReader.ReadTextToEnd().NormalizeToText();
        }

        /// <summary>
        /// Печать на чековой ленте (бит 1 флагов)
        /// </summary>
        protected override FrCommandResult SendCommand()
        {
            if (Flags.Bit(1))
                Context.Printer.PrintFontString(Context.EmulatorFonts.GetFont(FontNumber), TextData);

            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }
    }
}
