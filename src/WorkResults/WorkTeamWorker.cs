/*
 * Records a team member who worked on a task result, optionally with the executor they worked
 * under. As an ABP full-audited entity it carries creation, modification and soft-delete audit
 * fields. Because it is multi-tenant, ABP's tenant filter uses TenantId to scope queries.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.WorkResults
{
    /// <summary>
    /// 执行团队工作人员
    /// </summary>
    public class WorkTeamWorker : FullAuditedEntity<Guid>, IMultiTenant
    {
        /// <summary>
        /// The parameterless constructor exists for the persistence layer.
        /// </summary>
        protected WorkTeamWorker() { }

        /// <summary>
        /// Sets every field in one call; the tenant, task and executor may be null, while the
        /// result id and team worker id are required values.
        /// </summary>
        public WorkTeamWorker(
            Guid id,
            Guid? tenantId,
            Guid? workTaskId,
            Guid workTaskResultId,
            Guid teamWorkerId,
            string teamWorkerName,
            Guid? executorId,
            string executorName,
            string remark) : base(id)
        {
            TenantId = tenantId;
            WorkTaskId = workTaskId;
            WorkTaskResultId = workTaskResultId;
            TeamWorkerId = teamWorkerId;
            TeamWorkerName = teamWorkerName;
            ExecutorId = executorId;
            ExecutorName = executorName;
            Remark = remark;
        }

        /// <summary>
        /// This constructor sets only the id and leaves every other field at its default for the
        /// caller to fill through the public setters.
        /// </summary>
        public WorkTeamWorker(Guid id) : base(id)
        {
        }

        public virtual Guid? TenantId { get; set; }

        /// <summary>
        /// 工作任务Id
        /// </summary>
        public virtual Guid? WorkTaskId { get; set; }

        /// <summary>
        /// 工作结果Id
        /// </summary>
        public virtual Guid WorkTaskResultId { get; set; }

        /// <summary>
        /// 团队工作人员Id
        /// </summary>
        public virtual Guid TeamWorkerId { get; set; }
        /// <summary>
        /// 团队工作人员姓名
        /// </summary>
        public virtual string TeamWorkerName { get; set; }

        /// <summary>
        /// Both are nullable, so a worker row need not name an executor, and the executor's name is
        /// stored alongside the id rather than looked up.
        /// </summary>
        public virtual Guid? ExecutorId { get; set; }
        public virtual string ExecutorName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public virtual string Remark { get; set; }
    }
}
