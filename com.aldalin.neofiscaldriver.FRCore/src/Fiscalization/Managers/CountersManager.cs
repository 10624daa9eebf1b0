/*
 * Keeps a fixed set of named counters for documents, timestamps, report numbers, operation counts
 * and accumulated amounts, and loads them from an initialization snapshot. The constructor creates
 * each counter, stores it in a name-keyed registry and also exposes it through its own property.
 * Initialize resets every registered counter and then fills them from the snapshot's last state,
 * its work session and that session's Z-report. It stops at the first of these that is null, so
 * the remaining counters keep their reset values.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters.Base;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    /// <summary>
    /// Owns all counters as one unit, so a single Initialize call brings every one of them to a
    /// consistent state.
    /// </summary>
    public class CountersManager
    {
        /// <summary>
        /// Name-to-counter map that Initialize walks for resetting; the typed properties point at
        /// the same instances.
        /// </summary>
        private Dictionary<string, ICounterManager> COUNTER_MANAGER_REGISTRY { get; }

        /// <summary>
        /// Returns a live view of the dictionary's values rather than a copy, so it reflects
        /// whatever is registered at the time it is enumerated.
        /// </summary>
        private IEnumerable<ICounterManager> ALL_REGISTERED()
        {
            return COUNTER_MANAGER_REGISTRY.Values;
        }

        /// <summary>
        /// Returns its argument so that creation, registration and property assignment fit into one
        /// constructor statement. Dictionary.Add throws on a duplicate name, so every counter name
        /// must be unique.
        /// </summary>
        private CounterManager<TValue, TCounter> REGISTER<TValue, TCounter>(CounterManager<TValue, TCounter> counterManager)
            where TCounter : AbstractCounter<TValue>, new()
        {
            COUNTER_MANAGER_REGISTRY.Add(counterManager.Name, counterManager);

            return counterManager;
        }

        /// <summary>
        /// The default value is passed straight to the CounterManager constructor; when the
        /// argument is omitted it is default(TValue), which is 0 for int.
        /// </summary>
        private static CounterManager<TValue, TCounter> COUNTER_MANAGER<TValue, TCounter>(string name, TValue defaultValue = default(TValue))
            where TCounter : AbstractCounter<TValue>, new()
        {
            return new CounterManager<TValue, TCounter>(name, defaultValue);
        }

        /// <summary>
        /// Calls Reset on each counter in turn, using the Each helper over the sequence.
        /// </summary>
        private void RESET(IEnumerable<ICounterManager> counters)
        {
            counters.Each(x => x.Reset());
        }

        public CounterManager<int, IntegerCounter> DocumentNumber { get; }
        public CounterManager<DateTimeOffset, DateTimeCounter> LastOperationDateTime { get; }
        /// <summary>
        /// Unlike the other counters, this one has a public setter. Assigning a new instance does
        /// not change the registry, so Initialize then resets the instance that was registered in
        /// the constructor.
        /// </summary>
        public CounterManager<DateTimeOffset, DateTimeCounter> LastReportDateTime { get; set; }

        /// <summary>
        /// Returns whichever of the two timestamp counters holds the later value. For example, an
        /// operation at 10:05 and a report at 09:00 yield the operation counter; on an exact tie
        /// the report counter is returned because the comparison is strict.
        /// </summary>
        public CounterManager<DateTimeOffset, DateTimeCounter> LastActionDateTime
        {
            get { return LastOperationDateTime.Value > LastReportDateTime.Value ? LastOperationDateTime : LastReportDateTime; }
        }

        public CounterManager<int, IntegerCounter> ZReportNumber { get; }

        public CounterManager<int, IntegerCounter> SellTotalCount { get; }
        public CounterManager<int, IntegerCounter> BuyTotalCount { get; }
        public CounterManager<int, IntegerCounter> SellReturnTotalCount { get; }
        public CounterManager<int, IntegerCounter> BuyReturnTotalCount { get; }

        /// <summary>
        /// Amounts taken from the last state's initial accumulations, one per operation type.
        /// </summary>
        public CounterManager<decimal, DecimalCounter> InitialWorkSessionSellTotalAmount { get; }
        public CounterManager<decimal, DecimalCounter> InitialWorkSessionBuyTotalAmount { get; }
        public CounterManager<decimal, DecimalCounter> InitialWorkSessionSellReturnTotalAmount { get; }
        public CounterManager<decimal, DecimalCounter> InitialWorkSessionBuyReturnTotalAmount { get; }

        /// <summary>
        /// Amounts taken from the Z-report's start-of-session accumulations.
        /// </summary>
        public CounterManager<decimal, DecimalCounter> StartWorkSessionSellTotalAmount { get; }
        public CounterManager<decimal, DecimalCounter> StartWorkSessionBuyTotalAmount { get; }
        public CounterManager<decimal, DecimalCounter> StartWorkSessionSellReturnTotalAmount { get; }
        public CounterManager<decimal, DecimalCounter> StartWorkSessionBuyReturnTotalAmount { get; }

        /// <summary>
        /// Amounts taken from the Z-report's end-of-session accumulations.
        /// </summary>
        public CounterManager<decimal, DecimalCounter> EndWorkSessionSellTotalAmount { get; }
        public CounterManager<decimal, DecimalCounter> EndWorkSessionBuyTotalAmount { get; }
        public CounterManager<decimal, DecimalCounter> EndWorkSessionSellReturnTotalAmount { get; }
        public CounterManager<decimal, DecimalCounter> EndWorkSessionBuyReturnTotalAmount { get; }

        public CounterManager<int, IntegerCounter> DepositTotalCount { get; }
        public CounterManager<int, IntegerCounter> WithdrawalTotalCount { get; }

        public CountersManager()
        {
            // The capacity of 50 only pre-sizes the dictionary; the constructor registers 22
            // counters.
            COUNTER_MANAGER_REGISTRY = new Dictionary<string, ICounterManager>(50);

            DocumentNumber = this.REGISTER(COUNTER_MANAGER<int, IntegerCounter>("DocumentNumber"));
            LastOperationDateTime = this.REGISTER(COUNTER_MANAGER<DateTimeOffset, DateTimeCounter>("LastOperationDateTime"));
            LastReportDateTime = this.REGISTER(COUNTER_MANAGER<DateTimeOffset, DateTimeCounter>("LastReportDateTime"));

            ZReportNumber = this.REGISTER(COUNTER_MANAGER<int, IntegerCounter>("ZReportNumber"));

            SellTotalCount = this.REGISTER(COUNTER_MANAGER<int, IntegerCounter>("SellTotalCount"));
            BuyTotalCount = this.REGISTER(COUNTER_MANAGER<int, IntegerCounter>("BuyTotalCount"));
            SellReturnTotalCount = this.REGISTER(COUNTER_MANAGER<int, IntegerCounter>("SellReturnTotalCount"));
            BuyReturnTotalCount = this.REGISTER(COUNTER_MANAGER<int, IntegerCounter>("BuyReturnTotalCount"));

            // Initial and End amount counters are created with a default of zero.
            InitialWorkSessionSellTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("InitialWorkSessionSellTotalAmount", decimal.Zero));
            InitialWorkSessionBuyTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("InitialWorkSessionBuyTotalAmount", decimal.Zero));
            InitialWorkSessionSellReturnTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("InitialWorkSessionSellReturnTotalAmount", decimal.Zero));
            InitialWorkSessionBuyReturnTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("InitialWorkSessionBuyReturnTotalAmount", decimal.Zero));

            // Start amount counters are created with a default of minus one, not zero, which sets
            // them apart from the Initial and End groups.
            StartWorkSessionSellTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("StartWorkSessionSellTotalAmount", decimal.MinusOne));
            StartWorkSessionBuyTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("StartWorkSessionBuyTotalAmount", decimal.MinusOne));
            StartWorkSessionSellReturnTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("StartWorkSessionSellReturnTotalAmount", decimal.MinusOne));
            StartWorkSessionBuyReturnTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("StartWorkSessionBuyReturnTotalAmount", decimal.MinusOne));

            EndWorkSessionSellTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("EndWorkSessionSellTotalAmount", decimal.Zero));
            EndWorkSessionBuyTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("EndWorkSessionBuyTotalAmount", decimal.Zero));
            EndWorkSessionSellReturnTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("EndWorkSessionSellReturnTotalAmount", decimal.Zero));
            EndWorkSessionBuyReturnTotalAmount = this.REGISTER(COUNTER_MANAGER<decimal, DecimalCounter>("EndWorkSessionBuyReturnTotalAmount", decimal.Zero));

            DepositTotalCount = this.REGISTER(COUNTER_MANAGER<int, IntegerCounter>("DepositTotalCount"));
            WithdrawalTotalCount = this.REGISTER(COUNTER_MANAGER<int, IntegerCounter>("WithdrawalTotalCount"));
        }

        /// <summary>
        /// Fills the counters in three stages: last state, then work session, then Z-report. Each
        /// stage needs the previous one to be non-null.
        /// </summary>
        public void Initialize(KKMInitializationView initializationData)
        {
            // Resetting comes before any null check, so no value from an earlier Initialize call
            // survives even when the snapshot is empty.
            RESET(ALL_REGISTERED());

            LastStateView lastState = initializationData.LastState;

            // With no last state, every counter keeps the value it had right after the reset.
            if (lastState == null) return;

            ExtendedWorkSessionView workSession = lastState.WorkSession;

            // A last state without a work session also leaves everything at its reset value,
            // including DocumentNumber and LastOperationDateTime.
            if (workSession == null) return;

            // The document number arrives as text; when SafelyParseInt yields no value,
            // GetValueOrDefault stores 0.
            DocumentNumber.Value = lastState.DocumentNumber.SafelyParseInt().GetValueOrDefault();
            LastOperationDateTime.Value = lastState.OperationDateTime;
            // The session's closure time becomes the last report time; an open session with no
            // closure stores default(DateTimeOffset).
            LastReportDateTime.Value = workSession.ClosureDateTime.GetValueOrDefault();

            // Initial accumulations are read before the Z-report check, so they are loaded even
            // when the session has no Z-report.
            AccumulationsView initialWorkSessionAccumulations = lastState.InitialAccumulations;

            this.InitialWorkSessionSellTotalAmount.Value = initialWorkSessionAccumulations.GetAmount(OperationType.SELL);
            this.InitialWorkSessionBuyTotalAmount.Value = initialWorkSessionAccumulations.GetAmount(OperationType.BUY);
            this.InitialWorkSessionSellReturnTotalAmount.Value = initialWorkSessionAccumulations.GetAmount(OperationType.RETURN_SELL);
            this.InitialWorkSessionBuyReturnTotalAmount.Value = initialWorkSessionAccumulations.GetAmount(OperationType.RETURN_BUY);

            OFDZReportData zReport = workSession.ZReport;

            // Without a Z-report, the report number, counts and Start and End amounts stay at
            // their reset values.
            if (zReport == null) return;

            ZReportNumber.Value = zReport.ReportNumber;

            // Single requires exactly one operation entry per type name and throws
            // InvalidOperationException if there is none or more than one. The total is cast from
            // its stored type to int.
            SellTotalCount.Value = (int)zReport.Operations.Single(x => x.Type == OperationType.SELL.Name).TotalCount;
            BuyTotalCount.Value = (int)zReport.Operations.Single(x => x.Type == OperationType.BUY.Name).TotalCount;
            SellReturnTotalCount.Value = (int)zReport.Operations.Single(x => x.Type == OperationType.RETURN_SELL.Name).TotalCount;
            BuyReturnTotalCount.Value = (int)zReport.Operations.Single(x => x.Type == OperationType.RETURN_BUY.Name).TotalCount;

            DepositTotalCount.Value = (int)zReport.MoneyPlacementOperations.Single(x => x.Type == MoneyPlacementType.DEPOSIT.Name).TotalCount;
            // Withdrawal entries match either the enum name or the alternate bracketed literal.
            // Exactly one entry across both spellings must exist, or Single throws.
            WithdrawalTotalCount.Value = (int)zReport.MoneyPlacementOperations.Single(x => x.Type == MoneyPlacementType.WITHDRAWL.Name || x.Type == "[Изъятие]").TotalCount;

            // Start and end accumulations come from the Z-report, not the last state, and are
            // split by the same four operation types as the initial ones.
            AccumulationsView startWorkSessionAccumulations = zReport.StartWorkSessionAccumulations;

            this.StartWorkSessionSellTotalAmount.Value = startWorkSessionAccumulations.GetAmount(OperationType.SELL);
            this.StartWorkSessionBuyTotalAmount.Value = startWorkSessionAccumulations.GetAmount(OperationType.BUY);
            this.StartWorkSessionSellReturnTotalAmount.Value = startWorkSessionAccumulations.GetAmount(OperationType.RETURN_SELL);
            this.StartWorkSessionBuyReturnTotalAmount.Value = startWorkSessionAccumulations.GetAmount(OperationType.RETURN_BUY);

            AccumulationsView endWorkSessionAccumulations = zReport.EndWorkSessionAccumulations;

            this.EndWorkSessionSellTotalAmount.Value = endWorkSessionAccumulations.GetAmount(OperationType.SELL);
            this.EndWorkSessionBuyTotalAmount.Value = endWorkSessionAccumulations.GetAmount(OperationType.BUY);
            this.EndWorkSessionSellReturnTotalAmount.Value = endWorkSessionAccumulations.GetAmount(OperationType.RETURN_SELL);
            this.EndWorkSessionBuyReturnTotalAmount.Value = endWorkSessionAccumulations.GetAmount(OperationType.RETURN_BUY);
        }
    }
}
