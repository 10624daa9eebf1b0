/*
 * Static fields, shared across the process, hold the device context and an online fiscalization
 * processor built from it, for printing Z-report copies. Initialize must run before these are
 * used; calling it again replaces both.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing
{
    /// <summary>
    /// Печать копий Z-отчетов (запрос копии в ОФД); как DocumentCopyPrinter, готовится при запуске службы
    /// </summary>
    public static class ZReportCopyPrinter
    {
        private static DeviceContext context;
        private static OnlineFiscalizationProcessor onlineFiscalizationProcessor;

        public static void Initialize(DeviceContext deviceContext)
        {
            context = deviceContext;
            onlineFiscalizationProcessor = new OnlineFiscalizationProcessor(context.FiscalizationConfiguration, context.FiscalMemory.FiscalizationManager.KKMManager);
        }
    }
}
