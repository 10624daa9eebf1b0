/*
 * Requests an X report through the fiscalization manager with the current cashier, cash desk code,
 * current time and document language. When a result comes back, the absolute X-report counter is
 * incremented by one and the result is stored in Result.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts
{
    /// <summary>
    /// Снятие X-отчета: запрос в ОФД (или автономный отчет), счетчик X-отчетов
    /// </summary>
    public class XReportDriverPart : AbstractDriverPart
    {
        private DeviceContext DeviceContext { get; }

        private FiscalizationManager FiscalizationManager { get; }

        private RegistersDriverPart RegistersDriverPart { get; }

        /// <summary>
        /// Assigned at the end of Create, after the counter increment.
        /// </summary>
        public FiscalizationResult<OFDXReportData> Result { get; private set; }

        public XReportDriverPart(DeviceContext deviceContext, FiscalizationManager fiscalizationManager, RegistersDriverPart registersDriverPart)
        {
            DeviceContext = deviceContext;
            FiscalizationManager = fiscalizationManager;
            RegistersDriverPart = registersDriverPart;
        }

        public void Create()
        {
            FiscalizationResult<OFDXReportData> result = FiscalizationManager.GetXReport(new XReportRequest
            {
                ContextCashier = DeviceContext.GetCurrentContextCashier(),
                KKMCashDeskCode = DeviceContext.FiscalMemory.Info.CashDeskCode,
                OperationDateTime = DateTimeOffset.Now,
                DocumentLanguage = DeviceContext.DocumentLanguage
            });

            // A HasNoResult outcome is passed to Return before the counter is touched.
            if (result.HasNoResult)
                Return(result);

            // The X-report number register is looked up in the ABSOLUTE place, not among in-ticket
            // or session registers, and incremented by 1, so for example 4 becomes 5.
            RegistersPersistHelper.IncrementValue(
                RegistersDriverPart.Operational(x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.X_REPORT_NUMBER)), (ushort)1);

            Result = result;
        }
    }
}
