/*
 * Handles the cut-check command. It reads one byte for the cut type and asks the printer for a
 * full or partial knife cut.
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
    [Command(Command.CutCheck, "Отрезка чека", "DEFAULT")]
    public class CutBillMessageHandler : BasePrintCommonMessageHandler<Operator>
    {
        /// <summary>
        /// Тип отрезки: 0 - полная, 1 - неполная
        /// </summary>
        public byte CutType { get; private set; }

        public CutBillMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void FetchData()
        {
            base.FetchData();
            // This is read after base.FetchData, so the cut-type byte follows whatever the bases
            // read.
            CutType = ParametersReader.ReadByte();
        }

        protected override FrCommandResult SendCommand()
        {
            // Only 0 selects a full cut; any other value, not just 1, gives a partial cut.
            Context.Printer.PerformKnifeCut(CutType == 0 ? PrinterCutMode.FullCut : PrinterCutMode.PartialCut);
            // The success code is returned only once PerformKnifeCut has returned. Exceptions are
            // not caught in this method.
            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }
    }
}
