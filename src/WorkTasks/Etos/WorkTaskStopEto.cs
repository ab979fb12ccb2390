/*
 * Event data holding a work task id, a nullable tenant id and a job id as text.
 */
using System;

namespace Jalrinix.SopWork.WorkTasks.Etos
{
    public class WorkTaskStopEto
    {
        public Guid? TenantId { get; set; }

        public Guid WorkTaskId { get; set; }

        public string JobId { get; set; }
    }
}
