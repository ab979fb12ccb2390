/*
 * Wrapper holding a list of WorkTaskResultStatForListModel objects in Items.
 */
using System.Collections.Generic;

namespace Jalrinix.SopWork.WorkResults.Models
{
    public class WorkTaskResultStatForListModelsCacheItem
    {
        public List<WorkTaskResultStatForListModel> Items { get; set; }
    }
}
