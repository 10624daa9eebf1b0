/*
 * Queue item with no columns of its own; its Type column holds its class name.
 */
namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.SyncQueueItems
{
    public class CloseCurrentWorkSessionSyncQueueItem : SyncQueueItem
    {
    }
}
