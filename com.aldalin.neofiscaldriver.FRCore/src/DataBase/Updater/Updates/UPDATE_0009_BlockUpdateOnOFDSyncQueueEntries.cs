/*
 * Throws from PreApply while SyncQueueItem holds any row with an Id, and defines no Apply of its
 * own.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    [DbUpdateInfo(9, "Проверка возможности обновления: отсутсвие операций в очереди на синхронизацию")]
    public class UPDATE_0009_BlockUpdateOnOFDSyncQueueEntries : CommonDbUpdate
    {
        protected override void PreApply()
        {
            // COUNT(Id) is 0 for an empty table, which Convert.ToBoolean turns into false; any
            // other count, say 3 queued items, becomes true and leads to the throw.
            bool hasQueueEntries = Convert.ToBoolean(this.Connection.ExecuteScalar("SELECT COUNT(Id) FROM SyncQueueItem"));

            if (hasQueueEntries)
            {
                throw new Exception("Не возможно произвести обновление версии приложения - в очереди на синхронизацию имеются записи");
            }
        }
    }
}
