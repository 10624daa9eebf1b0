/*
 * Closes the current work session through the fiscalization manager, then brings the local
 * registers and stored operations into line. Create decides up front whether to withdraw all cash,
 * saves that decision in a ZReport execution context and sends a new closing request. RepeatCreate
 * either reuses a stored response or resends the saved container, so a retry keeps the original
 * decision. CreateInternal serves both: it records the optional withdrawal, sends, maps errors,
 * then finalizes the shift registers, resets the in-session registers and deletes operation rows.
 */
using System;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers.ExecutionContext;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;
using AbstractMessageData = com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Base.AbstractMessageData;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts
{
    public class ZReportDriverPart : AbstractDriverPart
    {
        private DeviceContext DeviceContext { get; }

        private FiscalizationManager FiscalizationManager { get; }

        private RegistersDriverPart RegistersDriverPart { get; }

        /// <summary>
        /// Outcome of the latest Create or RepeatCreate call; each call overwrites it.
        /// </summary>
        public FiscalizationResult<ExtendedWorkSessionView> Result { get; private set; }

        public ZReportDriverPart(DeviceContext deviceContext, FiscalizationManager fiscalizationManager, RegistersDriverPart registersDriverPart)
        {
            DeviceContext = deviceContext;
            FiscalizationManager = fiscalizationManager;
            RegistersDriverPart = registersDriverPart;
        }

        public void Create()
        {
            // The withdrawal decision is taken once here and stored in the data, so RepeatCreate
            // uses the saved flag rather than deciding again.
            var data = new ZReportMessageData {NeedWithdrawal = DECIDE_ABOUT_WITHDRAWAL()};
            DeviceContext.FiscalMemory.ExecutionContextManager.ExecutionStarted(ExecutionContextType.ZReport);
            DeviceContext.FiscalMemory.ExecutionContextManager.SetData(new AbstractMessageData[] { data });
            Result = CreateInternal(data, () => FiscalizationManager.CloseCurrentWorkSession(CreateRequest(data)));
        }

        /// <summary>
        /// Returns false without sending when a response was already saved, rebuilding Result from
        /// it. Otherwise it resends the container and returns true. The stored data must be exactly
        /// one ZReportMessageData, as Create saves it.
        /// </summary>
        public bool RepeatCreate(ExecutionContextContainer executionContextContainer)
        {
            if (executionContextContainer.Response != null)
            {
                Result = new FiscalizationResult<ExtendedWorkSessionView>(executionContextContainer.Response);
                return false;
            }
            Result = CreateInternal((ZReportMessageData) executionContextContainer.Data.Single(), () => FiscalizationManager.CloseCurrentWorkSession(executionContextContainer));
            return true;
        }
        
        private FiscalizationResult<ExtendedWorkSessionView> CreateInternal(ZReportMessageData data, Func<FiscalizationResult<ExtendedWorkSessionView>> sender)
        {
            if (data.NeedWithdrawal)
            {
                // The withdrawal amount is the whole absolute cash sum as read at this point. If
                // the register holds 1500, a WITHDRAWL of 1500 is added before the session is
                // closed.
                RegistersDriverPart.IncrementMoneyPlacementRegisters(new MoneyPlacementMessageData
                {
                    Type = MoneyPlacementType.WITHDRAWL,
                    Amount = MONEY_ABSOLUTE_CASHSUM_REGISTER().Value
                });
            }

            FiscalizationResult<ExtendedWorkSessionView> result = sender();
            // Service code "182" is reported as OperationDateIsEarlierThenTheLastOperation. It is
            // checked before the generic no-result case so that it gets this specific error.
            if (result.Code == "182")
                Return(FiscalMemoryError.OperationDateIsEarlierThenTheLastOperation, result);
            if (result.HasNoResult)
                Return(result);

            if (data.NeedWithdrawal)
            {
                // The withdrawal's document number comes from the counters manager, not from the
                // response.
                RegistersDriverPart.SetDocumentNumber(MoneyPlacementType.WITHDRAWL, FiscalizationManager.CountersManager.DocumentNumber.Value);
            }
            // These updates run only after a successful close. The shift registers are finalized
            // from the response's Z report before the in-session registers are reset.
            RegistersDriverPart.FinalizeShiftRegisters(result.Result.ZReport);
            RegistersDriverPart.ResetRegisters(RegisterPlace.IN_SESSION);
            // The stored operations and their payments are cleared through
            // DbContext.DelayedSqlExecuteUpdate.
            DbContext.DelayedSqlExecuteUpdate("DELETE FROM Operation");
            DbContext.DelayedSqlExecuteUpdate("DELETE FROM OperationPayment");
            return result;
        }

        private bool DECIDE_ABOUT_WITHDRAWAL()
        {
            // True only when the settings enable withdrawal on session close and the absolute cash
            // sum is above zero. With the setting on and a cash sum of 0, no withdrawal is
            // requested.
            return DeviceContext.TablesManager.SettingsTable.WithdrawalOnWorkSessionClose && MONEY_ABSOLUTE_CASHSUM_REGISTER().Value > decimal.Zero;
        }
        
        private MoneyRegister MONEY_ABSOLUTE_CASHSUM_REGISTER()
        {
            // Picks the CASH_SUM item in the ABSOLUTE place of the register scheme.
            return RegistersDriverPart.Money(x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CASH_SUM));
        }

        /// <summary>
        /// WithdrawCash carries the same flag that drives the local withdrawal registers. The
        /// closing time is always the current time, and the bill width comes from the printer's
        /// normal font line length.
        /// </summary>
        private WorkSessionClosingRequest CreateRequest(ZReportMessageData data)
        {
            return new WorkSessionClosingRequest
            {
                ContextCashier = DeviceContext.GetCurrentContextCashier(),
                KKMCashDeskCode = DeviceContext.FiscalMemory.Info.CashDeskCode,
                ClosingDateTime = DateTimeOffset.Now,
                DocumentLanguage = DeviceContext.DocumentLanguage,
                BillContentWidth = DeviceContext.Printer.NormalFontLineLength(),
                WithdrawCash = data.NeedWithdrawal
            };
        }

        public AccumulationsView GetInitialWorkSessionAccumulations()
        {
            CountersManager countersManager = FiscalizationManager.CountersManager;
            var result = new AccumulationsView();
            // Sets one amount per value in OperationType.Values, taken from the counters manager's
            // totals for the start of the session.
            foreach (OperationType operationType in OperationType.Values)
            {                
                result.SetAmount(operationType, countersManager.InitialWorkSessionTotalAmount(operationType).Value);
            }
            return result;
        }

        public AccumulationsView GetEndWorkSessionAccumulations()
        {
            CountersManager countersManager = FiscalizationManager.CountersManager;
            var result = new AccumulationsView();
            // Same walk as above, using the end-of-session totals.
            foreach (OperationType operationType in OperationType.Values)
            {
                result.SetAmount(operationType, countersManager.EndWorkSessionTotalAmount(operationType).Value);
            }
            return result;
        }       
    }
}
