/*
 * Stores a flow point's code, name and sort order as one audited, tenant-scoped row tied to a
 * single work-task result. GetKeys reports the pair of result id and flow point id as the
 * identity, rather than the Guid Id.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.SopWork.WorkTasks;
using Jalrinix.SopWork.Works;

namespace Jalrinix.SopWork.WorkResults
{
    /// <summary>
    /// 位点
    /// </summary>
    public class WorkPoint : AuditedEntity<Guid>, IMultiTenant
    {
        protected WorkPoint() { }

        public WorkPoint(Guid id) : base(id) { }

        /// <summary>
        /// PointId is not set by any constructor, so it stays null until it is assigned directly.
        /// </summary>
        public WorkPoint(Guid id
            , Guid? tenantId
            , Guid? workFlowId
            , Guid? workTaskId
            , Guid workFlowPointId
            , Guid workTaskResultId
            , string pointCode
            , string pointName
            , string remark
            , int? sortNum) 
            :base(id)
        {
            this.TenantId = tenantId;
            this.WorkFlowId = workFlowId;
            this.WorkTaskId = workTaskId;
            this.WorkFlowPointId = workFlowPointId;
            this.WorkTaskResultId = workTaskResultId;
            this.PointCode = pointCode;
            this.PointName = pointName;
            this.Remark = remark;
            this.SortNum = sortNum;
        }

        public virtual Guid? TenantId { get; set; }
        public virtual Guid? WorkFlowId { get; set; }
        public virtual Guid? WorkTaskId { get; set; }
        public virtual Guid WorkFlowPointId { get; set; }
        public virtual Guid WorkTaskResultId { get; set; }
        public virtual string PointId { get; set; }

        public virtual string PointCode { get; set; }
        public virtual string PointName { get; set; }
        public virtual int? SortNum { get; set; }
        public virtual string Remark { get; set; }

        /// <summary>
        /// ABP code that reads keys through GetKeys, such as the entity's ToString, sees the pair
        /// (WorkTaskResultId, WorkFlowPointId) rather than Id. For example, two rows for the same
        /// result and the same flow point report identical keys even though their Ids differ.
        /// </summary>
        public override object[] GetKeys()
        {
            return new object[] { this.WorkTaskResultId, this.WorkFlowPointId };
        }
    }
}
