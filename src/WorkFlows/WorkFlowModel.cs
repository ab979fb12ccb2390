/*
 * Plain data classes with no behavior that mirror a workflow as a tree: WorkFlowModel holds its
 * points and works, and each WorkModel holds its items. Children refer back to their parent
 * through WorkFlowId or WorkId fields, and each level carries an ExtraProperties dictionary that
 * starts empty. These classes do not create the Points, Works and Items lists, so those stay null
 * until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using Jalrinix.SopWork.PatrolModels;
using Jalrinix.SopWork.Works;
using Volo.Abp.Data;

namespace Jalrinix.SopWork.WorkFlows
{
    /// <summary>
    /// Only this class implements IHasExtraProperties; the ExtraProperties on WorkModel and
    /// WorkItemModel are plain properties.
    /// </summary>
    public class WorkFlowModel : IHasExtraProperties
    {
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public string ParentName { get; set; }
        public string FlowName { get; set; }
        public string Description { get; set; }
        public Guid? DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public WorkFinishType? FinishType { get; set; }
        public string BusinessType { get; set; }
        public string WorkflowKey { get; set; }
        public string WorkflowKeyName { get; set; }
        public Guid? LocationId { get; set; }
        public string LocationName { get; set; }
        public string CurrentVersion { get; set; }
        public int? Status { get; set; }
        public string Remark { get; set; }
        public List<WorkFlowPointModel> Points { get; set; }
        public List<WorkModel> Works { get; set; }
        /// <summary>
        /// Initialized so a fresh model can take extra properties without a null check.
        /// </summary>
        public ExtraPropertyDictionary ExtraProperties { get; set; } = new ExtraPropertyDictionary();
    }

    public class WorkFlowPointModel
    {
        public Guid Id { get; set; }
        public Guid WorkFlowId { get; set; }
        /// <summary>
        /// PointId is text, unlike the Guid ids elsewhere, matching WorkFlowPoint.PointId.
        /// </summary>
        public string PointId { get; set; }
        public string PointCode { get; set; }
        public string PointName { get; set; }
        public int? SortNum { get; set; }
        public string Remark { get; set; }
    }

    public class WorkModel
    {
        public Guid Id { get; set; }
        public Guid WorkFlowId { get; set; }
        /// <summary>
        /// Nullable, so a work may belong to the workflow without being tied to one of its points.
        /// </summary>
        public Guid? WorkFlowPointId { get; set; }
        public string WorkCode { get; set; }
        public string WorkName { get; set; }
        public Guid? ModelId { get; set; }
        public string Description { get; set; }
        public Guid? StatusGroupId { get; set; }
        public PatrolModelType? ModelType { get; set; }
        public Guid? ObjectId { get; set; }
        public string ObjectName { get; set; }
        public Guid? ObjectInstanceId { get; set; }
        public string ObjectInstanceCode { get; set; }
        public string ObjectInstanceName { get; set; }
        public int UnlockType { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int? SortNum { get; set; }

        public int? Status { get; set; }
        public string Remark { get; set; }
        public List<WorkItemModel> Items { get; set; }

        public ExtraPropertyDictionary ExtraProperties { get; set; } = new ExtraPropertyDictionary();
    }

    public class WorkItemModel
    {
        public Guid Id { get; set; }
        public Guid WorkId { get; set; }
        public Guid ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemKey { get; set; }
        public string Description { get; set; }
        public bool IsRealtime { get; set; }
        public Guid? UnitId { get; set; }
        public string Unit { get; set; }
        public Guid? ProfessionalId { get; set; }
        public string ProfessionalName { get; set; }
        /// <summary>
        /// DataType uses the enum from the extend-property namespace, while DataTypeId keeps a
        /// separate string value.
        /// </summary>
        public Jalrinix.ExtendPropertyManagement.ExtendProperties.ExtendPropertyDataTypes DataType { get; set; }
        public string DataTypeId { get; set; }
        public int? ActionType { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Maximum and Minimum are both optional; null means no value is stored for that side.
        /// </summary>
        public decimal? Maximum { get; set; }

        public decimal? Minimum { get; set; }
        public Guid? DataListId { get; set; }
        public int? SortNum { get; set; }
        public string Version { get; set; }
        public bool NeedSync { get; set; }
        public string Remark { get; set; }

        public bool IsExecute { get; set; }

        public ExtraPropertyDictionary ExtraProperties { get; set; } = new ExtraPropertyDictionary();
    }
}
