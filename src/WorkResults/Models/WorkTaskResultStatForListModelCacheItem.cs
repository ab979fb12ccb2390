/*
 * Wrapper holding one WorkTaskResultStatForListModel in its Item property.
 */
namespace Jalrinix.SopWork.WorkResults.Models
{
    public class WorkTaskResultStatForListModelCacheItem
    {
        public WorkTaskResultStatForListModel Item { get; set; }
    }
}
