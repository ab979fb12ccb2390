/*
 * Aggregate root for one run of a work plan. It records who executes the run, when it is planned
 * and done, which business record it belongs to and which workflow instance drives it, and it
 * holds the run's work points, work results, executors, team workers and attachments. Status
 * changes only through SetStatus, which queues a local event whenever the value actually changes.
 * Complete, Close and Reject build on SetStatus, and Complete and Reject also queue distributed
 * events. Executor ids are kept as one comma-separated string and split back into Guids by
 * GetExecUserIds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.SopWork.Works;
using Jalrinix.SopWork.WorkResults.Etos;
using Jalrinix.SopWork.WorkTaskResults.Etos;

namespace Jalrinix.SopWork.WorkResults;

/// <summary>
/// 工作计划结果
/// </summary>
public class WorkTaskResult : Volo.Abp.Domain.Entities.Auditing.FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    #region 基础属性
    /// <summary>
    /// 租户Id
    /// </summary>
    public virtual Guid? TenantId { get; set; }

    /// <summary>
    /// 工作流Id
    /// </summary>
    public virtual Guid? WorkFlowId { get; set; }

    /// <summary>
    /// 工作流编码
    /// </summary>
    public virtual string WorkFlowName { get; set; }

    /// <summary>
    /// 检查版本
    /// </summary>
    [MaxLength(10)]
    public virtual string CurrentVersion { get; set; }

    /// <summary>
    /// 任务结束方式
    /// </summary>
    public virtual WorkFinishType? FinishType { get; set; }

    /// <summary>
    /// 检查位置
    /// </summary>
    public virtual Guid? LocationId { get; set; }

    /// <summary>
    /// 检查位置名称
    /// </summary>
    public virtual string LocationName { get; set; }

    /// <summary>
    /// 巡检任务Id
    /// </summary>
    public virtual Guid? WorkTaskId { get; set; }

    /// <summary>
    /// 任务编码
    /// </summary>
    public virtual string WorkTaskName { get; set; }

    /// <summary>
    /// 任务类型
    /// </summary>
    public virtual WorkTaskType TaskType { get; set; }

    /// <summary>
    /// 计划开始时间
    /// </summary>
    public virtual DateTime? PlanBeginTime { get; set; }

    /// <summary>
    /// 计划结束时间
    /// </summary>
    public virtual DateTime? PlanEndTime { get; set; }

    /// <summary>
    /// 执行部门Id
    /// </summary>
    public virtual Guid ExecDepartmentId { get; set; }

    /// <summary>
    /// 执行人Id
    /// </summary>
    public virtual string ExecUserId { get; private set; }
    /// <summary>
    /// Stores the text as given. GetExecUserIds expects Guid text separated by commas.
    /// </summary>
    public virtual void SetExecUserIds(string execUserIds)
    {
        ExecUserId = execUserIds;
    }
    public virtual List<Guid> GetExecUserIds()
    {
        // Null, empty or blank text yields an empty list instead of an exception.
        if (ExecUserId.IsNullOrWhiteSpace())
        {
            return [];
        }
        // Empty segments are skipped, so text made of two Guid strings written as "a,,b," yields
        // two ids. Any non-empty segment that is not valid Guid text makes Guid.Parse throw a
        // FormatException.
        return ExecUserId.Split(',')
            .Where(x => !x.IsNullOrWhiteSpace())
            .Select(Guid.Parse)
            .ToList();
    }

    /// <summary>
    /// 业务类型
    /// </summary>
    public virtual string BusinessType { get; set; }

    /// <summary>
    /// 业务主键Id(巡检工单或是其他业务)
    /// </summary>
    public virtual string BusinessId { get; set; }

    /// <summary>
    /// 业务编号
    /// </summary>
    public virtual string BusinessCode { get; set; }

    /// <summary>
    /// 业务名称
    /// </summary>
    public virtual string BusinessName { get; set; }

    /// <summary>
    /// 任务结果名称
    /// </summary>
    public virtual string TaskResultName { get; set; }

    /// <summary>
    /// 检查状态
    /// </summary>
    public virtual WorkResultStatus Status { get; private set; }

    /// <summary>
    /// 设置任务结果状态
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    public virtual WorkTaskResult SetStatus(WorkResultStatus status)
    {
        // The local event is queued only when the status actually changes, so setting the same
        // status twice raises one event. ABP publishes queued events when the aggregate is saved.
        if (Status != status)
        {
            AddLocalEvent(new WorkTaskResultStatusChangedEventData
            {
                WorkTaskResult = this,
                NewStatus = status
            });
        }

        // The event holds a reference to this entity, so by the time handlers run they see Status
        // already set to the new value.
        Status = status;
        return this;
    }
    /// <summary>
    /// 是否待审核
    /// </summary>
    /// <returns></returns>
    public virtual bool IsWaitAudit()
    {
        return Status == WorkResultStatus.WaitAudit;
    }
    /// <summary>
    /// 完成任务
    /// </summary>
    public virtual WorkTaskResult Complete()
    {
        // Through SetStatus, a local event is queued only if the status was not already Approved.
        // The completion distributed event below is added on every call.
        SetStatus(WorkResultStatus.Approved);
        AddDistributedEvent(new WorkTaskResultCompleteEto
        {
            TenantId = TenantId,
            WorkTaskResultId = Id,
        });
        return this;
    }
    /// <summary>
    /// 关闭任务
    /// </summary>
    public virtual WorkTaskResult Close(string  remark)
    {
        // Closing changes the status and replaces Remark. Unlike Complete and Reject, it queues no
        // distributed event.
        SetStatus(WorkResultStatus.Closed);
        Remark = remark;
        return this;
    }
    /// <summary>
    /// 退回任务
    /// </summary>
    public virtual WorkTaskResult Reject(bool redo =true, List<Guid> execUserIds=null, DateTime? planBeginTime=null, DateTime? planEndTime=null,string remark=null)
    {
        // The distributed event carries the caller's choices for redo, new executors and plan
        // times. The remark passed here goes only into the event and is not stored on this entity,
        // unlike in Close.
        SetStatus(WorkResultStatus.Rejected);
        AddDistributedEvent(new WorkTaskResultRejectEto
        {
            TenantId = TenantId,
            WorkTaskResultId = Id,
            ExecUserIds = execUserIds,
            PlanBeginTime = planBeginTime,
            PlanEndTime = planEndTime,
            Redo = redo,
            Remark = remark,
        });
        return this;
    }

    /// <summary>
    /// 开始时间
    /// </summary>
    public virtual DateTime? BeginTime { get; set; }

    /// <summary>
    /// 结束时间
    /// </summary>
    public virtual DateTime? EndTime { get; set; }

    /// <summary>
    /// 实例Id
    /// </summary>
    public virtual Guid? WorkInstanceIdentity { get; set; }

    /// <summary>
    /// 重发任务Id
    /// </summary>
    public virtual Guid? RelaunchTaskId { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public virtual string Remark { get; set; }

    /// <summary>
    /// 工作流标识
    /// </summary>
    public virtual string WorkflowKey { get; private set; }

    /// <summary>
    /// 工作流名字
    /// </summary>
    public virtual string WorkflowKeyName { get; private set; }

    /// <summary>
    /// 工作流实例唯一标识
    /// </summary>
    [MaxLength(200)]
    public virtual string WorkflowInstanceId { get; private set; }

    /// <summary>
    /// 工作流实例名称
    /// </summary>
    [MaxLength(200)]
    public virtual string WorkflowInstanceName { get; private set; }

    /// <summary>
    /// 设置工作流程标识
    /// </summary>
    /// <param name="workflowKey"></param>
    /// <param name="workflowKeyName"></param>
    public virtual void SetWorkflowKey(string workflowKey, string workflowKeyName)
    {
        WorkflowKey = workflowKey;
        WorkflowKeyName = workflowKeyName;
    }

    /// <summary>
    /// 设置工作流程实例信息
    /// </summary>
    /// <param name="workflowInstanceId"></param>
    /// <param name="workflowInstanceName"></param>
    public virtual void SetWorkflowInstance(string workflowInstanceId, string workflowInstanceName)
    {
        WorkflowInstanceId = workflowInstanceId;
        WorkflowInstanceName = workflowInstanceName;
    }
    #endregion

    #region 一对多关系
    /// <summary>
    /// 工作点对象集合
    /// </summary>
    [ForeignKey("WorkTaskResultId")]
    public virtual ICollection<WorkPoint> Points { get; set; }

    /// <summary>
    /// 任务结果工作项对象集合
    /// </summary>
    [ForeignKey("WorkTaskResultId")]
    public virtual ICollection<WorkResult> Works { get; set; }
    /// <summary>
    /// 工作计划结果执行人对象集合
    /// </summary>
    [ForeignKey("WorkTaskResultId")]
    public virtual ICollection<WorkExecutor> Executors { get; set; }
    /// <summary>
    /// Executors are unique by ExecutorId. When an entry with the same id exists, the argument is
    /// ignored and the existing entry is not updated.
    /// </summary>
    public virtual void AddExecutor(WorkExecutor executor)
    {
        var targetExecutor = Executors.FirstOrDefault(x => x.ExecutorId == executor.ExecutorId);
        if (targetExecutor == null)
        {
            Executors.Add(executor);
        }
    }

    /// <summary>
    /// 工作计划执行人所属班组
    /// </summary>
    [ForeignKey("WorkTaskResultId")]
    public virtual ICollection<WorkTeamWorker> TeamWorkers { get; set; }

    /// <summary>
    /// 工作计划附件
    /// </summary>
    [ForeignKey("WorkTaskResultId")]
    public virtual ICollection<WorkTaskResultAttachment> Attachments { get; set; }
    #endregion

    /// <summary>
    /// 构造函数
    /// </summary>
    protected WorkTaskResult()
    {
        // Only Points, Works and Executors are created here. TeamWorkers and Attachments stay null
        // until assigned or loaded.
        Points = new Collection<WorkPoint>();
        Works = new Collection<WorkResult>();
        Executors = new Collection<WorkExecutor>();
        // The starting status is set directly, bypassing SetStatus, so creating a result queues no
        // status event.
        Status = WorkResultStatus.Registered;
    }
    /// <summary>
    /// Same setup as the parameterless constructor, with the given Id.
    /// </summary>
    public WorkTaskResult(
          Guid id) : base(id)
    {
        Points = new Collection<WorkPoint>();
        Works = new Collection<WorkResult>();
        Executors = new Collection<WorkExecutor>();
        Status = WorkResultStatus.Registered;
    }
}
