/*
 * Records one executor's part in a work-task result: who executed, how and with what token it
 * finished, begin and end times, and a remark. The row is soft-deletable and fully audited through
 * FullAuditedEntity and is tenant-scoped through IMultiTenant. Its WorkExecutorPause rows hang off
 * Items, linked by each pause's WorkTaskExecutorId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.SopWork.WorkTasks;
using Jalrinix.SopWork.Works;

namespace Jalrinix.SopWork.WorkResults
{
    public class WorkExecutor : FullAuditedEntity<Guid>, IMultiTenant
    {
        /// <summary>
        /// Every constructor creates an empty Items collection, so code that adds WorkExecutorPause
        /// rows to a fresh executor never meets a null collection.
        /// </summary>
        protected WorkExecutor() {
            this.Items = new Collection<WorkExecutorPause>();
        }

        public WorkExecutor(Guid id) : base(id)
        {
            this.Items = new Collection<WorkExecutorPause>();
        }

        /// <summary>
        /// WorkTaskResultId and ExecutorId are required, while FinishType, BeginTime and EndTime
        /// are nullable, so an executor can be stored before it has started or finished.
        /// </summary>
        public WorkExecutor(Guid id
            , Guid? tenantId
            , Guid? workTaskId
            , Guid workTaskResultId
            , Guid executorId
            , string executorName
            , WorkFinishType? finishType
            , string finishToken
            , DateTime? beginTime
            , DateTime? endTime
            , string remark)
            : base(id)
        {
            this.TenantId = tenantId;
            this.WorkTaskId = workTaskId;
            this.WorkTaskResultId = workTaskResultId;
            this.ExecutorId = executorId;
            this.ExecutorName = executorName;
            this.FinishType = finishType;
            this.FinishToken = finishToken;
            this.BeginTime = beginTime;
            this.EndTime = endTime;
            this.Remark = remark;

            this.Items = new Collection<WorkExecutorPause>();
        }

        /// <summary>
        /// A null TenantId marks a host-side row under ABP's IMultiTenant filtering.
        /// </summary>
        public virtual Guid? TenantId { get; set; }

        /// <summary>
        /// 岗位任务
        /// </summary>
        public virtual Guid? WorkTaskId { get; set; }

        /// <summary>
        /// 岗位结果
        /// </summary>
        public virtual Guid WorkTaskResultId { get; set; }

        /// <summary>
        /// 执行人
        /// </summary>
        public virtual Guid ExecutorId { get; set; }

        public virtual string ExecutorName { get; set; }

        /// <summary>
        /// 完成类型
        /// </summary>
        public virtual WorkFinishType? FinishType { get; set; }

        /// <summary>
        /// 完成令牌
        /// </summary>
        public virtual string FinishToken { get; set; }
        
        public virtual DateTime? BeginTime { get; set; }

        public virtual DateTime? EndTime { get; set; }
        
        public virtual string Remark { get; set; }


        /// <summary>
        /// 执行过程
        /// </summary>
        [ForeignKey(nameof(WorkExecutorPause.WorkTaskExecutorId))]
        public virtual ICollection<WorkExecutorPause> Items { get; set; }
    }
}
