/*
 * Produces the sections report through the X-report flow of GetXReportMessageHandler. It uses the
 * same check that some trade or placement operation was counted, and the same XReport.Create in
 * fiscal memory. It differs in two ways: it is allowed only in modes 2 and 3, and it prints with
 * the sections-report layout.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Reports.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Reports
{
    /// <summary>
    /// Отчет по секциям
    /// </summary>
    /// <remarks>
    /// Команда выполняет гашение денежных регистров категории 6 «Оборот по секциям» и
    /// денежного регистра категории 7 «Выручка»
    /// </remarks>
    [Command(0x42, "Отчёт по секциям", "DEFAULT")]
    public class GetSectionsReportMessageHandler : GetXReportMessageHandler
    {
        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        public GetSectionsReportMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            // The base constructor has already added MODE_2, MODE_3 and MODE_4. Clearing first
            // removes MODE_4 and avoids adding the other two twice.
            WorkModes.Clear();
            WorkModes.AddItem(Mode.MODE_2)
                .AddItem(Mode.MODE_3);
        }

        /// <summary>
        /// Выполнения печати отчета
        /// </summary>
        protected override void PerformReportPrinting(FiscalizationResult<OFDXReportData> fiscalizationResult)
        {
            // The inherited ValidationSuccessful calls this after XReport.Create and passes that
            // report's result.
            Context.BillPrinterHelper.PrintSectionsReportBill(fiscalizationResult);
        }

        #endregion
    }
}
