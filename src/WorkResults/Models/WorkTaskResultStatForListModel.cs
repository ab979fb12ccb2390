/*
 * Two counts, works and stopped devices, for the work task result with this id.
 */
using System;

namespace Jalrinix.SopWork.WorkResults.Models
{
    public class WorkTaskResultStatForListModel
    {
        public Guid WorkTaskResultId { get; set; }

        public int WorksCount { get; set; }

        public int StopDeviceCount { get; set; }
    }
}
