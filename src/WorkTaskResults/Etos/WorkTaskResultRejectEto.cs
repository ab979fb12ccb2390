/*
 * Event data for rejecting a work task result: its id and tenant, the executing user ids, an
 * optional new plan window, whether to redo, and a remark.
 */
using System;
using System.Collections.Generic;

namespace Jalrinix.SopWork.WorkTaskResults.Etos
{
    public class WorkTaskResultRejectEto
    {
        public Guid? TenantId { get; set; }

        public Guid WorkTaskResultId { get; set; }

        public List<Guid> ExecUserIds { get; set; }

        public DateTime? PlanBeginTime { get; set; }

        public DateTime? PlanEndTime { get; set; }

        public bool Redo { get; set; }

        public string Remark { get; set; }
    }
}
