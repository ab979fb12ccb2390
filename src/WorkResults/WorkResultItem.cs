/*
 * Holds one sub-item result of a work result. It keeps the item definition copied at creation
 * (code, name, key, unit, data type, bounds and display control) together with the value recorded
 * by the executor, its display form, alarm level and notes. WorkResultId links it to the parent
 * WorkResult, whose Items collection uses that column as foreign key. It is audited for creation
 * and modification only and is tenant-scoped.
 */
using Jalrinix.ExtendPropertyManagement.ExtendProperties;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.WorkResults;

public class WorkResultItem : AuditedEntity<Guid>, Works.IWorkItem, IMultiTenant, IHasExtraProperties
{
    #region 基础属性
    public virtual Guid? TenantId { get; set; }

    public virtual Guid WorkResultId { get; set; }

    public virtual Guid? WorkId { get; set; }

    public virtual Guid ItemId { get; set; }

    public virtual string ItemCode { get; set; }

    public virtual string ItemName { get; set; }

    public virtual string ItemKey { get; set; }

    public virtual string Description { get; set; }

    public virtual bool IsRealtime { get; set; }

    public virtual Guid? UnitId { get; set; }

    public virtual string Unit { get; set; }

    public virtual Guid? ProfessionalId { get; set; }

    public virtual string ProfessionalName { get; set; }

    public virtual ExtendPropertyDataTypes DataType { get; set; }

    public virtual string DataTypeId { get; set; }

    public virtual string Value { get; set; }

    /// <summary>
    /// Stored with precision 18 and scale 2, so the column keeps two decimal places for the lower
    /// bound.
    /// </summary>
    [Column("Minimum", TypeName = "decimal(18,2)")]
    public virtual decimal? Minimum { get; set; }

    /// <summary>
    /// Uses the same decimal(18,2) column type as Minimum, so both bounds keep the same scale.
    /// </summary>
    [Column("Maximum", TypeName = "decimal(18,2)")]
    public virtual decimal? Maximum { get; set; }
    /// <summary>
    /// 操作类型：字典控制项根据字典选项值控制子项的展现
    /// </summary>
    public virtual int? ActionType { get; set; }
    /// <summary>
    /// 字典清单控制项控制子项展现的选项值Id
    /// </summary>
    public virtual Guid? DataListId { get; set; }

    public virtual int? SortNum { get; set; }

    public virtual string Remark { get; set; }
    #endregion

    #region 结果属性

    /// <summary>
    /// 执行时间
    /// </summary>
    public virtual DateTime? ExecTime { get; set; }

    /// <summary>
    /// 执行结果
    /// </summary>
    public virtual string Result { get; set; }

    /// <summary>
    /// 结果解析值
    /// </summary>
    public virtual string ResultDisplay { get; set; }

    /// <summary>
    /// 报警等级
    /// </summary>
    public virtual int Level { get; set; }

    /// <summary>
    /// 备注记录
    /// </summary>
    public virtual string NoteContent { get; set; }

    /// <summary>
    /// 备注上传文件
    /// </summary>
    public virtual string NoteFiles { get; set; }

    /// <summary>
    /// 备注提醒人Id
    /// </summary>
    public virtual string NoteReminders { get; set; }
    #endregion

    /// <summary>
    /// The collection expression creates an empty dictionary, so extra values can be added without
    /// a null check.
    /// </summary>
    public virtual ExtraPropertyDictionary ExtraProperties { get; set; } = [];

    /// <summary>
    /// Parameterless constructor used by the ORM. It sets nothing beyond the ExtraProperties
    /// initializer.
    /// </summary>
    protected WorkResultItem()
    {

    }
    public WorkResultItem(
        Guid id) : base(id)
    {

    }

    /// <summary>
    /// Fills only the listed fields. ItemId, UnitId, ProfessionalId, ProfessionalName, DataType,
    /// DataTypeId, Value, Minimum, Maximum, ActionType, DataListId and ResultDisplay are not
    /// parameters. ItemId therefore starts as Guid.Empty, DataType at its enum default and the rest
    /// as null until set.
    /// </summary>
    public WorkResultItem(
        Guid id,
        Guid? tenantId,
        Guid workResultId,
        Guid? workId,
        string itemCode,
        string itemName,
        string itemKey,
        string description,
        string unit,
        bool isRealtime,
        DateTime? execTime,
        string result,
        int level,
        string noteContent,
        string noteFiles,
        string noteReminders,
        int? sortNum,
        string remark) : base(id)
    {

        TenantId = tenantId;
        WorkResultId = workResultId;
        WorkId = workId;
        ItemCode = itemCode;
        ItemName = itemName;
        ItemKey = itemKey;
        Description = description;
        Unit = unit;
        IsRealtime = isRealtime;
        ExecTime = execTime;
        Result = result;
        Level = level;
        NoteContent = noteContent;
        NoteFiles = noteFiles;
        NoteReminders = noteReminders;
        SortNum = sortNum;
        Remark = remark;
    }

}
