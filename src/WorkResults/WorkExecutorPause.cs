/*
 * Holds one interval of an executor's work, with its own executor, begin and end time and remark,
 * linked both to the work-task result and to the owning WorkExecutor. Unlike WorkExecutor it is a
 * plain Entity with no audit fields and no TenantId of its own.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.SopWork.WorkTasks;
using Jalrinix.SopWork.Works;

namespace Jalrinix.SopWork.WorkResults
{
    public class WorkExecutorPause : Entity<Guid>
    {
        protected WorkExecutorPause() { }

        public WorkExecutorPause(Guid id) : base(id)
        {
        }

        public WorkExecutorPause(Guid id
            , Guid workTaskResultId
            , Guid workTaskExecutorId
            , Guid executorId
            , string executorName
            , DateTime? beginTime
            , DateTime? endTime
            , string remark)
            : base(id)
        {
            this.WorkTaskResultId = workTaskResultId;
            // This value must equal the owning WorkExecutor's Id, because WorkExecutor.Items is
            // mapped through this key.
            this.WorkTaskExecutorId = workTaskExecutorId;
            this.ExecutorId = executorId;
            this.ExecutorName = executorName;
            // Both times are nullable, so an open interval can be stored with EndTime still null
            // and closed later.
            this.BeginTime = beginTime;
            this.EndTime = endTime;
            this.Remark = remark;
        }

        public virtual Guid WorkTaskResultId { get; set; }

        /// <summary>
        /// 执行过程
        /// </summary>
        public virtual Guid WorkTaskExecutorId { get; set; }

        /// <summary>
        /// 执行人
        /// </summary>
        public virtual Guid ExecutorId { get; set; }

        public virtual string ExecutorName { get; set; }

        public virtual DateTime? BeginTime { get; set; }

        public virtual DateTime? EndTime { get; set; }

        public virtual string Remark { get; set; }
    }
}
