/*
 * Aggregate root for a scheduled work task: which flow it runs, who executes it, when, how it is
 * delivered and which business it belongs to. Status has a private setter and changes only through
 * Pretreat, Pending, Running, Stop and Complete. Running (only for Task delivery), Stop, Complete
 * and SetDispatchCron queue local events that carry TenantId, the task Id and, where relevant,
 * JobId. ABP publishes these events when the unit of work saves the aggregate.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.SopWork.WorkTasks.Etos;
using Jalrinix.SopWork.Works;

namespace Jalrinix.SopWork.WorkTasks
{
    public class WorkTask : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected WorkTask()
        {
        }

        public WorkTask(Guid id) : base(id)
        {

        }
        /// <summary>
        /// The constructor sets Status directly. TaskType, DeliveryType, DispatchCron,
        /// ExpressionName, EstimatedTime, JobId and the business fields stay unset until their
        /// setters or Set methods run.
        /// </summary>
        public WorkTask(Guid id
            , Guid? tenantId
            , string taskName
            , string description
            , Guid workFlowId
            , string workFlowName
            , string currentVersion
            , string execUserId
            , Guid execDepartmentId
            , DateTime? planBeginTime
            , DateTime? planEndTime
            , Guid? timeStrategyId
            , string expression
            , WorkTaskStatus status
            , string remark) : base(id)
        {
            this.TenantId = tenantId;
            this.TaskName = taskName;
            this.Description = description;
            this.WorkFlowId = workFlowId;
            this.WorkFlowName = workFlowName;
            this.CurrentVersion = currentVersion;
            this.ExecUserId = execUserId;
            this.ExecDepartmentId = execDepartmentId;
            this.PlanBeginTime = planBeginTime;
            this.PlanEndTime = planEndTime;
            this.TimeStrategyId = timeStrategyId;
            this.Expression = expression;
            this.Status = status;
            this.Remark = remark;
        }


        public virtual Guid? TenantId { get; set; }

        public virtual string TaskName { get; set; }
        
        public virtual string Description { get; set; }

        public virtual Guid WorkFlowId { get; set; }

        public virtual string WorkFlowName { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        [MaxLength(10)]
        public virtual string CurrentVersion { get; set; }

        /// <summary>
        /// 协作模式
        /// </summary>
        public virtual WorkTaskType? TaskType { get; set; }

        /// <summary>
        /// The constructor always passes a Guid, but the property is nullable, and CheckIsCompleted
        /// rejects a null value when the task is published.
        /// </summary>
        public virtual Guid? ExecDepartmentId { get; set; }

        public virtual string ExecUserId { get; set; }
        

        /// <summary>
        /// 下发类型
        /// </summary>
         public virtual WorkTaskDelivery? DeliveryType { get; set; }

        public virtual DateTime? PlanBeginTime { get; set; }

        public virtual DateTime? PlanEndTime { get; set; }

        /// <summary>
        /// 策略
        /// </summary>
        public virtual Guid? TimeStrategyId { get; set; }

        /// <summary>
        /// Cron表达式
        /// </summary>
        public virtual string DispatchCron { get; set; }

        public virtual string ExpressionName { get; set; }
        public virtual string Expression { get; set; }
        public virtual string EstimatedTime { get; set; }

        /// <summary>
        /// The event is queued before the new value is assigned and whether or not the value
        /// changed, so setting the same cron again still raises a change event.
        /// </summary>
        public virtual WorkTask SetDispatchCron(string dispatchCron)
        {
            AddLocalEvent(new WorkTaskDispatchCronChangeEto()
            {
                TenantId = this.TenantId,
                WorkTaskId = this.Id
            });
            this.DispatchCron = dispatchCron;
            return this;
        }

        /// <summary>
        /// Sets Expression, ExpressionName and EstimatedTime together and raises no event.
        /// WorkTaskManager later expands Expression and parses EstimatedTime as a duration when a
        /// job fires.
        /// </summary>
        public virtual WorkTask SetCron(
            string cron,
            string cronName,
            string period)
        {
            this.Expression = cron;
            this.ExpressionName = cronName;
            this.EstimatedTime = period;
            return this;
        }

        /// <summary>
        /// 调度任务id
        /// </summary>
        public virtual string JobId { get; private set; }

        /// <summary>
        /// JobId has a private setter, so SetJobId is the only way to change it, and Running reads
        /// it back through GetJobId.
        /// </summary>
        public virtual WorkTask SetJobId(string jobId)
        {
            this.JobId = jobId;
            return this;
        }

        public virtual string GetJobId()
        {
            return this.JobId;
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        public virtual string BusinessType { get; set; }

        public virtual string BusinessId { get; set; }

        public virtual string BusinessCode { get; set; }

        public virtual string BusinessName { get; set; }


        /// <summary>
        /// 作业状态
        /// </summary>
        public virtual WorkTaskStatus Status { get; private set; }

        /// <summary>
        /// 预处理
        /// </summary>
        /// <returns></returns>
        public virtual WorkTask Pretreat()
        {
            this.Status = WorkTaskStatus.Pretreat;
            return this;
        }

        public virtual WorkTask Pending()
        {
            this.Status = WorkTaskStatus.Pending;
            return this;
        }

        /// <summary>
        /// With Task delivery, Running chooses between recreating and restarting the scheduled job.
        /// For other delivery types, or a null DeliveryType, only Status changes.
        /// </summary>
        public virtual WorkTask Running()
        {
            this.Status = WorkTaskStatus.Running;

            //立即执行
            if (DeliveryType == WorkTaskDelivery.Task)
            {
                // A null, empty or whitespace JobId queues WorkTaskReCreateJobEto. Otherwise
                // WorkTaskReStartJobEto is queued and carries the existing JobId.
                if (GetJobId().IsNullOrWhiteSpace())
                {
                    AddLocalEvent(new WorkTaskReCreateJobEto()
                    {
                        TenantId = this.TenantId,
                        WorkTaskId = this.Id
                    });
                }
                else
                {
                    AddLocalEvent(new WorkTaskReStartJobEto()
                    {
                        TenantId = this.TenantId,
                        WorkTaskId = this.Id,
                        JobId = this.JobId
                    });
                }
            }

            return this;
        }

        /// <summary>
        /// Stop and Complete queue their event every time they are called, even when JobId is null
        /// or the status was already the same.
        /// </summary>
        public virtual WorkTask Stop()
        {
            this.Status = WorkTaskStatus.Stop;
            AddLocalEvent(new WorkTaskStopEto()
            {
                TenantId = TenantId,
                WorkTaskId = this.Id,
                JobId = JobId
            });
            return this;
        }

        public virtual WorkTask Complete()
        {
            this.Status = WorkTaskStatus.Completed;
            AddLocalEvent(new WorkTaskCompleteEto()
            {
                TenantId = TenantId,
                WorkTaskId = this.Id,
                JobId = JobId
            });
            return this;
        }

        public virtual string Remark { get; set; }
    }
}
