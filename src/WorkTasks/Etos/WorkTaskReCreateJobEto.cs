/*
 * Event data holding a work task id and a nullable tenant id.
 */
using System;

namespace Jalrinix.SopWork.WorkTasks.Etos
{
    public class WorkTaskReCreateJobEto
    {
        public Guid? TenantId { get; set; }

        public Guid WorkTaskId { get; set; }
    }
}
