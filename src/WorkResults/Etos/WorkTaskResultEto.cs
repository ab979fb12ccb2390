/*
 * Flat data object describing one work task result: its workflow and task, planned and actual
 * times, executor and department, workflow instance and business references, status and remark. It
 * derives from ABP's EntityEto, so it also carries that base type's entity type name and key
 * string. It holds values only and validates nothing, so any property may arrive at its default,
 * such as null strings, null times or Guid.Empty for ExecDepartmentId.
 */
using System;
using System.Data.Common;
using Jalrinix.SopWork.Works;
using Volo.Abp.Domain.Entities.Events.Distributed;

namespace Jalrinix.SopWork.WorkResults.Etos
{
    public class WorkTaskResultEto : EntityEto
    {
        /// <summary>
        /// Declared separately from the inherited key string; nothing here keeps the two in
        /// agreement.
        /// </summary>
        public Guid Id { get; set; }

        public Guid? TenantId { get; set; }

        /// <summary>
        /// 工作流Id
        /// </summary>
        public Guid? WorkFlowId { get; set; }

        /// <summary>
        /// 工作流名称
        /// </summary>
        public string WorkFlowName { get; set; }

        /// <summary>
        /// 工作任务ID
        /// </summary>
        public Guid? WorkTaskId { get; set; }

        /// <summary>
        /// 工作名称
        /// </summary>
        public string WorkTaskName { get; set; }

        /// <summary>
        /// 工作结果名称
        /// </summary>
        public string TaskResultName { get; set; }

        /// <summary>
        /// 当前版本
        /// </summary>
        public string CurrentVersion { get; set; }

        /// <summary>
        /// 工作的类型
        /// </summary>
        public WorkTaskType TaskType { get; set; }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime? PlanBeginTime { get; set; }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        public DateTime? PlanEndTime { get; set; }

        /// <summary>
        /// 执行开始时间
        /// </summary>
        public DateTime? BeginTime { get; set; }

        /// <summary>
        /// 执行结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 执行人ID
        /// </summary>
        public string ExecUserId { get; set; }

        /// <summary>
        /// 执行部门ID
        /// </summary>
        public Guid ExecDepartmentId { get; set; }

        /// <summary>
        /// The workflow and business fields below are free-form strings or optional ids with no
        /// format or presence check.
        /// </summary>
        public Guid? WorkInstanceIdentity { get; set; }

        public string WorkflowKey { get; set; }

        public string WorkflowKeyName { get; set; }

        public string WorkflowInstanceId { get; set; }

        public string WorkflowInstanceName { get; set; }

        public string BusinessType { get; set; }

        public string BusinessId { get; set; }

        public string BusinessCode { get; set; }

        public string BusinessName { get; set; }

        /// <summary>
        /// 工作计划任务标识
        /// </summary>
        public Guid? RelaunchTaskId { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public WorkResultStatus Status { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// Carried as a plain string; this class performs no concurrency check with it.
        /// </summary>
        public string ConcurrencyStamp { get; set; }
    }
}
