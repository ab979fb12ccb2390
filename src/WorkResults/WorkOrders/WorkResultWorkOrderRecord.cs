/*
 * Links a task execution result to a work order code, one row per pair; the entity has no single
 * Id and is identified by both values together.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SopWork.WorkResults.WorkOrders
{
    /// <summary>
    /// 执行结果和工单关联记录
    /// </summary>
    public class WorkResultWorkOrderRecord : Entity
    {
        /// <summary>
        /// 任务执行结果Id
        /// </summary>
        public virtual Guid WorkResultId { get; set; }

        /// <summary>
        /// 工单编码
        /// </summary>
        public virtual string WorkOrderCode { get; set; }

        /// <summary>
        /// The parameterless constructor is private and exists only for the persistence layer to
        /// build rows.
        /// </summary>
        private WorkResultWorkOrderRecord()
        {           

        }
        public WorkResultWorkOrderRecord(Guid workResultId, string workOrderCode)
        {
            WorkResultId = workResultId;
            WorkOrderCode = workOrderCode;
        }

        public override object[] GetKeys()
        {
            return new object[] { WorkResultId, WorkOrderCode };
        }
    }
}
