/*
 * Defines a point within a workflow as a tenant-scoped audited child entity, linked to its parent
 * through WorkFlowId, the key on which WorkFlow.Points is mapped.
 */
using System;
using Volo.Abp;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.WorkFlows
{
    public class WorkFlowPoint : AuditedEntity<Guid>, IMultiTenant
    {
        protected WorkFlowPoint()
        {

        }
        /// <summary>
        /// Sets every field except the audit ones; the protected constructor leaves them all at
        /// their defaults for materialization.
        /// </summary>
        public WorkFlowPoint(Guid id, Guid? tenantId, Guid workFlowId, string pointId, string pointCode, string pointName, string remark, int? sortNum) : base(id)
        {
            TenantId = tenantId;
            WorkFlowId = workFlowId;
            PointId = pointId;
            PointCode = pointCode;
            PointName = pointName;
            Remark = remark;
            SortNum = sortNum;
        }

        public virtual Guid? TenantId { get; set; }

        public virtual Guid WorkFlowId { get; set; }

        public virtual string PointId { get; set; }

        public virtual string PointCode { get; set; }

        public virtual string PointName { get; set; }

        public virtual int? SortNum { get; set; }

        public virtual string Remark { get; set; }



    }
}
