/*
 * Runs the daily report with clearing. Once validation passes, the Z report is created in fiscal
 * memory and the last operation is reset. The device is then set to move to mode 4, and the bill
 * is printed from the created report result.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Reports.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Reports
{
    /// <summary>
    /// Суточный отчет с гашением: закрытие смены в фискальной памяти и печать Z-отчета
    /// </summary>
    [Command(Command.PrintZReport, "Суточный отчет с гашением", "DEFAULT")]
    public class GetZReportMessageHandler : AbstractReportMessageHandler
    {
        public GetZReportMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            // Modes 2 and 3 are registered as the work modes for this command.
            WorkModes.AddItem(Mode.MODE_2)
                .AddItem(Mode.MODE_3);
        }

        protected override void ValidationSuccessful()
        {
            // Creation must come first because the printed bill is built from ZReport.Result.
            Context.FiscalMemory.ZReport.Create();

            Context.LastOperation = null;
            NextMode = Mode.MODE_4;

            Context.BillPrinterHelper.PrintZReportBill(Context.FiscalMemory.ZReport.Result);
        }
    }
}
