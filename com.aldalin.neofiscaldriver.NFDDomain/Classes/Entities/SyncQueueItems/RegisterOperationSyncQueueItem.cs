/*
 * Queue item that adds a DocumentNumber, kept as text, to the shared columns.
 */
namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.SyncQueueItems
{
    public class RegisterOperationSyncQueueItem : SyncQueueItem
    {
        public virtual string DocumentNumber { get; set; }
    }
}
