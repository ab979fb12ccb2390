/*
 * Records one change to a sub-item result: the result text, display text and level before and
 * after, with a reason and a time. It is a plain entity with no auditing or tenant column.
 * WorkResultItemId ties it to its sub-item.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SopWork.WorkResults;

public class WorkResultItemRecord : Entity<Guid>
{
    public virtual Guid WorkResultItemId { get; set; }

    public virtual Guid? ItemId { get; set; }

    public virtual string ItemCode { get; set; }

    public virtual string ItemName { get; set; }

    public virtual string BeForeResult { get; set; }

    public virtual string BeForeResultDisplay { get; set; }

    public virtual string AfterResult { get; set; }

    public virtual string AfterResultDisplay { get; set; }

    public virtual int BeForeLevel { get; set; }

    public virtual int AfterLevel { get; set; }

    public virtual string Reason { get; set; }

    public virtual DateTime? RecordTime { get; set; }

    public virtual string Remark { get; set; }

    protected WorkResultItemRecord()
    {

    }

    /// <summary>
    /// Sets the raw before and after results and levels. Both display texts stay null until
    /// assigned directly.
    /// </summary>
    public WorkResultItemRecord(
        Guid id,
        Guid workResultItemId,
        Guid? itemId,
        string itemCode,
        string itemName,
        string beForeResult,
        string afterResult,
        int beForeLevel,
        int afterLevel,
        string reason,
        DateTime? recordTime,
        string remark) : base(id)
    {
        WorkResultItemId = workResultItemId;
        ItemId = itemId;
        ItemCode = itemCode;
        ItemName = itemName;
        BeForeResult = beForeResult;
        AfterResult = afterResult;
        BeForeLevel = beForeLevel;
        AfterLevel = afterLevel;
        Reason = reason;
        RecordTime = recordTime;
        Remark = remark;
    }
}
