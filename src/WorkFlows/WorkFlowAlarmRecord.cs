/*
 * Logs one reminder send for a workflow, with a Begin and an End time, the send time, whether it
 * succeeded and any exception text.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.SopWork.WorkFlows
{
    public class WorkFlowAlarmRecord: FullAuditedAggregateRoot<Guid>
    {
        public Guid FlowId { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public DateTime SendTime { get; set; }
        public bool IsOk { get; set; }
        public string Exception { get; set; }
    }
}
