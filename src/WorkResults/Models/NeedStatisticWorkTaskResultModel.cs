/*
 * Groups a tenant id, a work task result and a WorkTaskResultStatistics object into one value.
 */
using System;

namespace Jalrinix.SopWork.WorkResults.Models
{
    public class NeedStatisticWorkTaskResultModel
    {
        public Guid? TenantId { get; set; }

        public WorkTaskResult WorkTaskResult { get; set; }

        public WorkTaskResultStatistics WorkTaskResultStatistics { get; set; }
    }
}
