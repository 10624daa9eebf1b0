/*
 * Sends a database queue of signed requests to the fiscalization server on a timer, strictly in
 * ascending Id order. Each run takes the lowest Id, sends it, deletes it on code "000", pauses and
 * repeats. Any other outcome ends the run and leaves that item at the head for the next tick.
 * Server code "371" switches the register to SERVER_BLOCKED, and an emptied queue switches OFFLINE
 * back to ONLINE. Start may be called only once; Dispose stops the timer and the shared processor.
 */
using System;
using System.Linq;
using System.Threading;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.SyncQueueItems;
using NHibernate.Linq;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    /// <summary>
    /// Отправляет в ОФД запросы, проведенные в режиме OFFLINE, в порядке их постановки в очередь.
    /// Принятый запрос удаляется из очереди; когда очередь пуста, ККМ возвращается в режим ONLINE.
    /// </summary>
    public class OperationsSynchronizationManager : IDisposable
    {
        private readonly KKMManager kkmManager;

        private readonly OnlineFiscalizationProcessor onlineFiscalizationProcessor;

        private Timer internalTimer;

        private TimeSpan delay;

        /// <summary>
        /// Because this lock is static, at most one synchronization runs per process across all
        /// instances, not just one per instance.
        /// </summary>
        private static readonly object SyncRoot = new object();

        public OperationsSynchronizationManager(FiscalizationConfiguration configuration, KKMManager kkmManager)
        {
            this.kkmManager = kkmManager;

            onlineFiscalizationProcessor = new OnlineFiscalizationProcessor(configuration, kkmManager);
        }

        /// <param name="dueTime">Задержка первой отправки</param>
        /// <param name="period">Период отправки</param>
        /// <param name="delay">Пауза между запросами очереди</param>
        public void Start(TimeSpan dueTime, TimeSpan period, TimeSpan delay)
        {
            if (internalTimer != null)
                throw new FiscalizationException("Синхронизация операций уже запущена");

            this.delay = delay;
            internalTimer = new Timer(TimerCallback, null, dueTime, period);
        }

        private void TimerCallback(object state)
        {
            // Overlapping ticks are skipped rather than queued: if an earlier run is still
            // sending, this tick returns at once.
            if (!Monitor.TryEnter(SyncRoot))
                return;

            try
            {
                SYNCHRONIZE();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, because an exception escaping a timer
                // callback would end the process; the next tick tries again.
                Log.Error("При попытке отправить операции из очереди возникла ошибка: \n" + ex);
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        /// <summary>
        /// Отправляет очередь до первого не принятого запроса
        /// </summary>
        private void SYNCHRONIZE()
        {
            Mode mode = kkmManager.Mode;
            // Blocked modes stop synchronization entirely; requests are sent only in OFFLINE and
            // ONLINE modes.
            if (mode != Mode.OFFLINE && mode != Mode.ONLINE)
                return;

            while (true)
            {
                // The head of the queue is read again after every deletion, so items added during
                // a run are sent in that same run.
                SyncQueueItem item = DbContext.ExecuteAsSingle(() => DbContext.Filter<SyncQueueItem>().OrderBy(x => x.Id).FirstOrDefault());
                if (item == null)
                    break;

                RequestResultCode(item, out string code, out string message);
                if (code == "371")
                {
                    Log.Debug("При отправке операций из очереди получен код блокировки ККМ от сервера. ККМ будет заблокирована.");
                    DbContext.ExecuteAsSingle(() => kkmManager.SetMode(Mode.SERVER_BLOCKED));
                    return;
                }
                // For example, with queue Ids 5, 6 and 7: if 5 gets "000" it is deleted, but if 6
                // gets any other code or a failed call (null code), the run ends with 6 and 7
                // kept, and the next tick starts at 6.
                if (code != "000")
                {
                    Log.Debug("Операция из очереди (Id {0}) не принята сервером: {1} {2}", item.Id, code, message);
                    return;
                }

                int id = item.Id;
                DbContext.ExecuteAsSingle(() => DbContext.Filter<SyncQueueItem>().Where(x => x.Id == id).Delete());
                Log.Info("Операция из очереди (Id {0}) отправлена", id);

                Thread.Sleep(delay);
            }

            // Reached only when the queue is empty; the mode is read again instead of reusing the
            // earlier value, because other code may have changed it while the queue was being
            // sent.
            if (kkmManager.Mode == Mode.OFFLINE)
            {
                Log.Debug("Очередь операций пуста. ККМ будет переведена в режим ONLINE.");
                DbContext.ExecuteAsSingle(() => kkmManager.SetMode(Mode.ONLINE));
            }
        }

        private void RequestResultCode(SyncQueueItem item, out string code, out string message)
        {
            try
            {
                // Items of the close-work-session kind go to their own server call; every other
                // item is sent as a registered operation.
                if (item is CloseCurrentWorkSessionSyncQueueItem)
                {
                    var result = onlineFiscalizationProcessor.CloseCurrentWorkSession(item.SignedXml);
                    code = result.Code;
                    message = result.Message;
                }
                else
                {
                    var result = onlineFiscalizationProcessor.RegisterOperation(item.SignedXml);
                    code = result.Code;
                    message = result.Message;
                }
            }
            catch (OnlineFiscalizationException e)
            {
                // A failed server call becomes a null code, which the caller treats as a
                // rejection; other exception types propagate up to TimerCallback.
                code = null;
                message = e.Message;
            }
        }

        public void Dispose()
        {
            internalTimer?.Dispose();
            onlineFiscalizationProcessor.Dispose();
        }
    }
}
