/*
 * Handles the feed command. It reads a flags byte and a line count, and feeds the receipt tape
 * only when the flag tested by Bit(1) is set.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(Command.FeedDocument, "Протяжка", "DEFAULT")]
    public class FeedDocumentMessageHandler : BasePrintCommonMessageHandler<Operator>
    {
        public byte Flags { get; private set; }

        public byte LinesCount { get; private set; }

        public FeedDocumentMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void FetchData()
        {
            base.FetchData();
            Flags = ParametersReader.ReadByte();
            // The order matters: flags come first, then the count. Each is one byte, so the count
            // runs from 0 to 255 lines.
            LinesCount = ParametersReader.ReadByte();
        }

        /// <summary>
        /// Протяжка чековой ленты (бит 1 флагов)
        /// </summary>
        protected override FrCommandResult SendCommand()
        {
            // When the flag is clear nothing is fed, but success is still returned. No other flag
            // bit is looked at here, so a command with only other bits set does nothing on the
            // printer.
            if (Flags.Bit(1))
                Context.Printer.FeedNPrintLines(LinesCount);

            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }
    }
}
