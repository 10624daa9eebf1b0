/*
 * Produces the taxes report by reusing GetXReportMessageHandler. Validation still requires at
 * least one counted trade or placement operation, and fiscal memory still creates an X-report.
 * Only the allowed modes and the printed layout change: the report prints as a taxes bill and only
 * in modes 2 and 3.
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
    /// Отчет по налогам
    /// </summary>
    /// <remarks>
    /// Команда выполняет гашение денежного регистра категории 1 «Оборот по налогу А/Б/В/Г»
    /// </remarks>
    [Command(0x43, "Отчёт по налогам", "DEFAULT")]
    public class GetTaxesReportMessageHandler : GetXReportMessageHandler
    {
        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        public GetTaxesReportMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            // Clears the modes added by the base constructor, which include MODE_4, so that only
            // the two below remain.
            WorkModes.Clear();
            WorkModes.AddItem(Mode.MODE_2)
                .AddItem(Mode.MODE_3);
        }

        /// <summary>
        /// Выполнения печати отчета
        /// </summary>
        protected override void PerformReportPrinting(FiscalizationResult<OFDXReportData> fiscalizationResult)
        {
            // Receives the XReport.Result created in the inherited ValidationSuccessful and prints
            // it as a taxes bill.
            Context.BillPrinterHelper.PrintTaxesReportBill(fiscalizationResult);
        }

        #endregion
    }
}
