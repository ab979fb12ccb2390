/*
 * Holds the result of one work item within a task result. It carries the ids of the flow, task and
 * patrol object, unlock and timing data, the executor, a result status, an uploaded file, event
 * reporting and linked work orders, with its sub-item results in Items. Most fields are plain
 * settable properties. The task result id, result status id, file state and work order records
 * change only through their methods or the constructors. Every constructor creates empty Items and
 * WorkOrderRecords collections, so LinkWorkOrder and code that adds items can work on a fresh
 * instance. GetKeys reports the pair of task result id and work id instead of Id.
 */
using Jalrinix.SopWork.PatrolModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.SopWork.WorkResults.WorkOrders;

namespace Jalrinix.SopWork.WorkResults;

/// <summary>
/// Fully audited and tenant-scoped. ExtraProperties lets values outside the fixed columns be kept
/// with the row.
/// </summary>
public class WorkResult : FullAuditedEntity<Guid>, IMultiTenant, IHasExtraProperties
{
    #region 基本属性
    /// <summary>
    /// ABP's data filter for IMultiTenant entities uses this value to limit queries to the current
    /// tenant.
    /// </summary>
    public virtual Guid? TenantId { get; set; }

    /// <summary>
    /// 工作流Id
    /// </summary>
    public virtual Guid? WorkFlowId { get; set; }

    /// <summary>
    /// 工作流节点Id
    /// </summary>
    public virtual Guid? WorkFlowPointId { get; set; }

    /// <summary>
    /// 任务Id
    /// </summary>
    public virtual Guid? WorkTaskId { get; set; }

    /// <summary>
    /// 任务结果
    /// </summary>
    public virtual Guid WorkTaskResultId { get; private set; }

    /// <summary>
    /// 执行记录Id
    /// </summary>
    public virtual Guid? WorkTaskExecutorId { get; set; }

    /// <summary>
    /// 工作项Id
    /// </summary>
    public virtual Guid WorkId { get; set; }

    /// <summary>
    /// 工作项编码
    /// </summary>
    public virtual string WorkCode { get; set; }

    /// <summary>
    /// 工作项名称
    /// </summary>
    public virtual string WorkName { get; set; }

    /// <summary>
    /// 描述
    /// </summary>
    public virtual string Description { get; set; }

    /// <summary>
    /// 状态组Id
    /// </summary>
    public virtual Guid? StatusGroupId { get; set; }

    /// <summary>
    /// 巡检对象类型
    /// </summary>
    public PatrolModelType? ModelType { get; set; }

    /// <summary>
    /// 巡检对象Id
    /// </summary>
    public Guid? ObjectId { get; set; }

    /// <summary>
    /// 巡检对象名称
    /// </summary>
    public string ObjectName { get; set; }

    /// <summary>
    /// 巡检实例Id
    /// </summary>
    public Guid? ObjectInstanceId { get; set; }

    /// <summary>
    /// 巡检实例编码
    /// </summary>
    public string ObjectInstanceCode { get; set; }

    /// <summary>
    /// 巡检实例名称
    /// </summary>
    public string ObjectInstanceName { get; set; }

    /// <summary>
    /// 解锁方式
    /// </summary>
    public int UnlockType { get; set; }

    /// <summary>
    /// 前置解锁密钥
    /// </summary>
    public virtual string UnlockKey { get; set; }

    /// <summary>
    /// 前置解锁时间
    /// </summary>
    public virtual DateTime? UnlockTime { get; set; }

    /// <summary>
    /// 开始时间
    /// </summary>
    public virtual DateTime? StartTime { get; set; }

    /// <summary>
    /// 完成时间
    /// </summary>
    public virtual DateTime? FinishTime { get; set; }

    /// <summary>
    /// 执行人Id
    /// </summary>
    public virtual Guid? ExecutorId { get; set; }

    /// <summary>
    /// 执行人名称
    /// </summary>
    public virtual string ExecutorName { get; set; }

    /// <summary>
    /// 工作项结果状态
    /// </summary>
    public virtual Guid? ResultStatusId { get; private set; }

    /// <summary>
    /// 设置工作项结果状态
    /// </summary>
    /// <param name="resultStatusId">关联的状态Id</param>
    /// <param name="resultStatusValue">关联的状态文本</param>
    public virtual void SetResultStatus(Guid? resultStatusId, string resultStatusValue)
    {
        // The id and its display text are set together so the stored text matches the chosen
        // status id. ResultStatusId has a private setter, so only this method and the full
        // constructor change it, but ResultStatusValue can also be set directly.
        ResultStatusId = resultStatusId;
        ResultStatusValue = resultStatusValue;
    }

    /// <summary>
    /// 工作项结果状态文本
    /// </summary>
    public virtual string ResultStatusValue { get; set; }

    /// <summary>
    /// 是否已经完成
    /// </summary>
    public virtual bool IsCompleted { get; set; }

    /// <summary>
    /// 排序号
    /// </summary>
    public virtual int? SortNum { get; set; }

    /// <summary>
    /// 是否需要拍照上传
    /// </summary>
    public virtual bool? IsNeedTakePhoto { get; set; }

    #region 文档上传属性
    /// <summary>
    /// 文件状态
    /// </summary>
    public virtual int Status { get; private set; }

    /// <summary>
    /// 文件存储令牌
    /// </summary>
    public virtual string FileToken { get; private set; }

    /// <summary>
    /// 上传文件
    /// </summary>
    /// <param name="fileToken"></param>
    public virtual void PlaceOnFile(string fileToken)
    {
        // Status becomes 1 and the token is stored. This is the only shown code that changes
        // Status, which otherwise keeps its default of 0. Calling it again overwrites the earlier
        // token.
        Status = 1;
        FileToken = fileToken;
    }
    #endregion

    /// <summary>
    /// 备注
    /// </summary>
    public virtual string Remark { get; set; }
    #endregion

    #region 一对多关系
    /// <summary>
    /// 工作项子项集合
    /// </summary>
    [ForeignKey("WorkResultId")]
    public virtual ICollection<WorkResultItem> Items { get; set; }
    #endregion

    #region 事件上报属性
    /// <summary>
    /// 事件处置Id
    /// </summary>
    public virtual Guid? EventPusher { get; set; }

    /// <summary>
    /// 是否已经上报事件
    /// </summary>
    public virtual bool? EventPushed { get; set; }

    /// <summary>
    /// 事件编码
    /// </summary>
    public virtual string EventCode { get; set; }

    /// <summary>
    /// 设置事件上报记录
    /// </summary>
    /// <param name="eventCode"></param>
    /// <param name="eventPusher"></param>
    /// <returns></returns>
    public virtual WorkResult SetEventPushRecord(string eventCode, Guid? eventPusher)
    {
        // Stores the event code and disposal id and marks the event as pushed. It returns this so
        // calls can be chained. A second call replaces the code and id, and EventPushed stays
        // true.
        EventCode = eventCode;
        EventPusher = eventPusher;
        EventPushed = true;
        return this;
    }

    /// <summary>
    /// 检查是否已经创建事件
    /// </summary>
    public virtual bool IsEventPushed => CheckEventPushed();
    /// <summary>
    /// 检查是否已经创建事件
    /// </summary>
    public virtual bool CheckEventPushed() => EventPushed.GetValueOrDefault();
    #endregion

    #region 工单属性
    /// <summary>
    /// 关联的工单记录
    /// </summary>
    public virtual ICollection<WorkResultWorkOrderRecord> WorkOrderRecords { get; private set; }

    /// <summary>
    /// 关联工单
    /// </summary>
    /// <param name="workOrderCode">工单编码</param>
    public virtual void LinkWorkOrder(string workOrderCode)
    {
        // The add is skipped when a record with the same code already exists, so linking one work
        // order twice leaves a single record. Codes are compared with ordinal, case-sensitive
        // string equality, and two null codes count as equal.
        if (!WorkOrderRecords.Any(x => x.WorkOrderCode == workOrderCode))
        {
            // The new record is built from this entity's Id as it is at the time of the call.
            WorkOrderRecords.Add(new WorkResultWorkOrderRecord(Id, workOrderCode));
        }
    }
    #endregion

    #region 额外属性（工作计划）
    /// <summary>
    /// These four names are copies of values from the flow, task and task result, filled by
    /// SetWorkTaskResultInfo. The constructors leave them null.
    /// </summary>
    public string WorkFlowName { get; set; }
    public string WorkTaskName { get; set; }
    public string TaskResultName { get; set; }
    public string CurrentVersion { get; set; }
    /// <summary>
    /// Starts as an empty dictionary, so extra properties can be read or added without a null
    /// check.
    /// </summary>
    public ExtraPropertyDictionary ExtraProperties { get; set; } = new ExtraPropertyDictionary();
    /// <summary>
    /// 设置巡检结果信息
    /// </summary>
    /// <param name="workTaskResultId">任务结果Id</param>
    /// <param name="workFlowName">工作流名称</param>
    /// <param name="workTaskName">任务名称</param>
    /// <param name="taskResultName">结果名称</param>
    /// <param name="currentVersion">当前版本</param>
    /// <returns></returns>
    public virtual WorkResult SetWorkTaskResultInfo(Guid workTaskResultId, string workFlowName, string workTaskName, string taskResultName, string currentVersion)
    {
        // Replaces the task result link together with its descriptive names in one step.
        // WorkTaskResultId has a private setter, so only this method and the full constructor
        // change it. Returns this for chaining.
        WorkTaskResultId = workTaskResultId;
        WorkFlowName = workFlowName;
        WorkTaskName = workTaskName;
        TaskResultName = taskResultName;
        CurrentVersion = currentVersion;
        return this;
    }
    #endregion

    /// <summary>
    /// Parameterless constructor used by the ORM when it materializes rows. It still creates both
    /// collections.
    /// </summary>
    protected WorkResult()
    {
        Items = new Collection<WorkResultItem>();
        WorkOrderRecords = new Collection<WorkResultWorkOrderRecord>();
    }
    /// <summary>
    /// Creates a result with only its Id. Every other field keeps its default until set.
    /// </summary>
    public WorkResult(
        Guid id) : base(id)
    {
        Items = new Collection<WorkResultItem>();
        WorkOrderRecords = new Collection<WorkResultWorkOrderRecord>();
    }

    /// <summary>
    /// Copies each argument to its property. StatusGroupId, ModelType, the patrol object fields,
    /// UnlockType, StartTime, FinishTime, ResultStatusValue, IsCompleted, IsNeedTakePhoto and the
    /// event fields are not parameters, so they keep their defaults.
    /// </summary>
    public WorkResult(
        Guid id,
        Guid? tenantId,
        Guid? workFlowId,
        Guid? workFlowPointId,
        Guid? workTaskId,
        Guid workTaskResultId,
        Guid? workTaskExecutorId,
        Guid workId,
        string workCode,
        string workName,
        string description,
        string unlockKey,
        DateTime? unlockTime,
        Guid? executorId,
        string executorName,
        Guid? resultStatusId,
        int? sortNum,
        string remark) : base(id)
    {
        TenantId = tenantId;
        WorkFlowId = workFlowId;
        WorkFlowPointId = workFlowPointId;
        WorkTaskId = workTaskId;
        WorkTaskResultId = workTaskResultId;
        WorkTaskExecutorId = workTaskExecutorId;
        WorkId = workId;
        WorkCode = workCode;
        WorkName = workName;
        Description = description;
        UnlockKey = unlockKey;
        UnlockTime = unlockTime;
        ExecutorId = executorId;
        ExecutorName = executorName;
        ResultStatusId = resultStatusId;
        SortNum = sortNum;
        Remark = remark;
        Items = new Collection<WorkResultItem>();
        WorkOrderRecords = new Collection<WorkResultWorkOrderRecord>();
    }
    /// <summary>
    /// Returns the task result id and work id as the entity's keys, so anything that reads keys
    /// through GetKeys sees this pair, not Id. For example, two results under the same task result
    /// with the same WorkId report equal keys even when their Ids differ.
    /// </summary>
    public override object[] GetKeys()
    {
        return [WorkTaskResultId, WorkId];
    }

}
