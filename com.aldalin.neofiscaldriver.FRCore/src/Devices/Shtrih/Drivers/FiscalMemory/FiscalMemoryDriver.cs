/*
 * Root of the emulated fiscal memory. The constructor only stores the device context, and
 * Initialize opens the database and wires every driver part to one shared Registers instance and
 * fiscalization manager. All public properties stay null until Initialize runs, so it must be
 * called before any part is used.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.HardwareFootprint.Sources;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers.ExecutionContext;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Sum;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory
{
    /// <summary>
    /// Фискальная память эмулятора: база данных, регистры и части драйвера, через которые команды
    /// регистрируют операции в ОФД (или автономно).
    /// </summary>
    public class FiscalMemoryDriver : IDisposable
    {
        /// <summary>
        /// Kept from the constructor and passed to the managers and parts created in Initialize.
        /// </summary>
        private readonly DeviceContext deviceContext;

        public RegistersDriverPart Registers { get; private set; }

        public FiscalizationManager FiscalizationManager { get; private set; }

        public ExecutionContextManager ExecutionContextManager { get; private set; }

        public InitializationManager InitializationManager { get; private set; }

        public InfoDriverPart Info { get; private set; }

        public WorkSessionDriverPart WorkSession { get; private set; }

        public TicketDriverPart Ticket { get; private set; }

        public MoneyPlacementDriverPart MoneyPlacement { get; private set; }

        public XReportDriverPart XReport { get; private set; }

        public ZReportDriverPart ZReport { get; private set; }

        public ITaxGroupSumCalculator TaxGroupSumCalculator { get; private set; }

        public FiscalMemoryDriver(DeviceContext deviceContext)
        {
            this.deviceContext = deviceContext;
        }

        /// <summary>
        /// Открывает базу фискальной памяти и создает части драйвера (регистры - первыми: их использует менеджер фискализации)
        /// </summary>
        public void Initialize()
        {
            // The database is initialized before anything else is constructed.
            DbContext.Initialize();

            Registers = new RegistersDriverPart(deviceContext);
            // The fiscalization manager gets the same Registers instance that the ticket, money
            // placement and report parts receive, so they all share register state.
            FiscalizationManager = new FiscalizationManager(deviceContext, Registers);
            ExecutionContextManager = new ExecutionContextManager(deviceContext);
            // Uses the KKM, counters and work-session managers exposed by the fiscalization
            // manager, plus a footprint source chosen by type: FILE selects the file source and
            // any other type selects WMI.
            InitializationManager = new InitializationManager(deviceContext.FiscalizationConfiguration, FiscalizationManager.KKMManager, FiscalizationManager.CountersManager,
                FiscalizationManager.WorkSessionManager, HardwareFootprintSourceFactory.Create(deviceContext.HardwareFootprintSourceType));
            TaxGroupSumCalculator = new TaxGroupSumCalculator();

            // Info and WorkSession need only the fiscalization manager. The other four parts also
            // receive the device context and the registers.
            Info = new InfoDriverPart(FiscalizationManager);
            WorkSession = new WorkSessionDriverPart(FiscalizationManager);
            Ticket = new TicketDriverPart(deviceContext, FiscalizationManager, Registers);
            MoneyPlacement = new MoneyPlacementDriverPart(deviceContext, FiscalizationManager, Registers);
            XReport = new XReportDriverPart(deviceContext, FiscalizationManager, Registers);
            ZReport = new ZReportDriverPart(deviceContext, FiscalizationManager, Registers);
        }

        public void Dispose()
        {
            // The null check covers Dispose being called without Initialize. Only the
            // fiscalization manager is disposed here.
            if (FiscalizationManager != null)
                FiscalizationManager.Dispose();
        }
    }
}
