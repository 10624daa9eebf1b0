/*
 * Keeps the single stored work session record and the document and operation counters in step with
 * each fiscal request. The record is read from the database on first use and cached; each change
 * this class makes to it is saved at once and announced through StateChanged. Operation and
 * Z-report requests reopen a closed session before counting. The new session's first document
 * number comes from the document counter before that counter is incremented. Open and expired are
 * judged by the clock: a started session stays open for under 24 hours and counts as expired after
 * that until a Z report closes it.
 */
using System;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    /// <summary>
    /// Текущая смена (единственная запись WorkSession): открывается первой операцией, закрывается Z-отчетом.
    /// Смена, открытая дольше 24 часов, просрочена. Вместе со сменой ведет счетчики документов и операций.
    /// </summary>
    public class WorkSessionManager
    {
        /// <summary>
        /// The age limit is measured from the opening time. At exactly 24 hours the session is
        /// already expired, because IsOpen compares with a strict less-than.
        /// </summary>
        private static readonly TimeSpan MAX_DURATION = TimeSpan.FromHours(24);

        private WorkSession workSession;

        private CountersManager CountersManager { get; }

        /// <summary>
        /// This is a settable delegate property rather than an event, so assigning a handler
        /// replaces the one set before.
        /// </summary>
        public StateChangedEventHandler StateChanged { get; set; }

        public WorkSessionManager(CountersManager countersManager)
        {
            CountersManager = countersManager;
        }

        private WorkSession WorkSession
        {
            // The record is loaded once and then reused. If the table holds no row, a fresh
            // unsaved entity is used; if it holds more than one, SingleOrDefault throws.
            get { return workSession ?? (workSession = DbContext.Filter<WorkSession>().SingleOrDefault() ?? new WorkSession()); }
        }

        public int Number => WorkSession.Number;

        public DateTimeOffset? OpeningDateTime => WorkSession.OpeningDateTime;

        public DateTimeOffset? ClosureDateTime => WorkSession.ClosureDateTime;

        public int FirstDocumentNumber => WorkSession.FirstDocumentNumber;

        /// <summary>
        /// Started means opened and not yet closed. A session with no opening time counts as
        /// closed.
        /// </summary>
        private bool IS_STARTED => WorkSession.OpeningDateTime.HasValue && !WorkSession.ClosureDateTime.HasValue;

        public bool IsOpen => IS_STARTED && DateTimeOffset.Now - WorkSession.OpeningDateTime.Value < MAX_DURATION;

        public bool IsExpired => IS_STARTED && !IsOpen;

        public bool IsClosed => !IS_STARTED;

        /// <summary>
        /// Последняя закрытая смена по данным ОФД при инициализации
        /// </summary>
        public void Initialize(KKMInitializationView initializationData)
        {
            // Without a last state from the OFD, every field falls back to zero or null. The
            // session then reads as closed, and the next operation opens session number 1.
            WorkSessionView lastWorkSession = initializationData.LastState?.WorkSession;

            WorkSession.Number = lastWorkSession?.Number ?? 0;
            WorkSession.OpeningDateTime = lastWorkSession?.OpeningDateTime;
            WorkSession.ClosureDateTime = lastWorkSession?.ClosureDateTime;
            WorkSession.FirstDocumentNumber = lastWorkSession?.FirstDocumentNumber ?? 0;

            DbContext.Save(WorkSession);
        }

        public void UpdateAccordingTo(AbstractOperationRequest request)
        {
            // Only a closed session is reopened. An expired one is kept, so the operation is
            // counted into it.
            if (IsClosed)
                OPEN(request.OperationDateTime);

            // This runs after OPEN, so the document being registered gets the number OPEN stored
            // as first. With the counter at 41, FirstDocumentNumber becomes 42 and this line moves
            // the counter to 42.
            CountersManager.DocumentNumber.Value += 1;
            CountersManager.LastOperationDateTime.Value = request.OperationDateTime;

            // Complex operations are counted per operation type and all other requests per money
            // placement type, each mapped from the request's runtime type.
            if (request is AbstractComplexOperationRequest)
                CountersManager.TotalCount(OperationTypeHelper.ProvideOperationType(request.GetType())).Value += 1;
            else
                CountersManager.TotalCount(MoneyPlacementTypeHelper.ProvideMoneyPlacementType(request.GetType())).Value += 1;
        }

        public void UpdateAccordingTo(XReportRequest request)
        {
            CountersManager.LastReportDateTime.Value = request.OperationDateTime;
        }

        public void UpdateAccordingTo(WorkSessionClosingRequest request)
        {
            // A Z report on a closed session first opens one, so it closes a session whose opening
            // and closure share the same timestamp.
            if (IsClosed)
                OPEN(request.ClosingDateTime);

            WorkSession.ClosureDateTime = request.ClosingDateTime;
            DbContext.Save(WorkSession);
            // The event is raised after the closure is saved, so subscribers see IsOpen as false.
            OnStateChanged();

            CountersManager.ZReportNumber.Value += 1;
            CountersManager.LastReportDateTime.Value = request.ClosingDateTime;
        }

        private void OPEN(DateTimeOffset openingDateTime)
        {
            // The number grows by one on each opening; Initialize sets its starting point.
            WorkSession.Number += 1;
            WorkSession.OpeningDateTime = openingDateTime;
            WorkSession.ClosureDateTime = null;
            WorkSession.FirstDocumentNumber = CountersManager.DocumentNumber.Value + 1;

            DbContext.Save(WorkSession);
            OnStateChanged();
        }

        private void OnStateChanged()
        {
            // The event is delivered only when a handler is assigned. It carries the current
            // number and IsOpen, which also reflects the 24-hour limit.
            StateChanged?.Invoke(new WorkSessionStateChangedEventArgs(new WorkSessionState(Number, IsOpen)));
        }
    }
}
