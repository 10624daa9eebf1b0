using System;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.SyncQueueItems
{
    /// <summary>
    /// Подписанный запрос, ожидающий отправки в ОФД (вид запроса - в столбце Type)
    /// </summary>
    public abstract class SyncQueueItem : AbstractEntity
    {
        public virtual string SignedXml { get; set; }

        public virtual DateTimeOffset CreationDateTime { get; set; }
    }
}
