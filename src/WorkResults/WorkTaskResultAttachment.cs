/*
 * Links one uploaded file token to a task result and records who submitted it. The file can also
 * be tied to one of its work results and sub-item results. Only the task result id is required,
 * and the narrower links stay null when the file belongs to the task result as a whole.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.WorkResults;
public class WorkTaskResultAttachment : Entity<Guid>, IMultiTenant
{
    /// <summary>
    /// Private constructor used by the ORM when it materializes rows.
    /// </summary>
    private WorkTaskResultAttachment()
    {
    }

    public WorkTaskResultAttachment(Guid id,
           Guid workTaskResultId,
           Guid? workResultId = null,
           Guid? workResultItemId = null,
           Guid? submitterId = null,
           string submitterName = null,
           string fileToken = null,
           Guid? tenantId = null)
    {
        // Id is assigned here because this constructor makes no base(id) call. The tenant stays
        // null when it is not passed.
        Id = id;
        TenantId = tenantId;
        WorkTaskResultId = workTaskResultId;
        WorkResultId = workResultId;
        WorkResultItemId = workResultItemId;
        SubmitterId = submitterId;
        SubmitterName = submitterName;
        FileToken = fileToken;
    }

    /// <summary>
    /// 租户Id
    /// </summary>
    public virtual Guid? TenantId { get; set; }

    /// <summary>
    /// 工作计划结果Id
    /// </summary>
    public virtual Guid WorkTaskResultId { get; set; }

    /// <summary>
    /// 工作项结果Id
    /// </summary>
    public virtual Guid? WorkResultId { get; set; }

    /// <summary>
    /// 工作结果子项Id
    /// </summary>
    public virtual Guid? WorkResultItemId { get; set; }

    /// <summary>
    /// 提交人Id
    /// </summary>
    public virtual Guid? SubmitterId { get; set; }

    /// <summary>
    /// 提交人
    /// </summary>
    public virtual string SubmitterName { get; set; }

    /// <summary>
    /// 文件Token
    /// </summary>
    public virtual string FileToken { get; set; }
}
