/*
 * Describes one item of a Work: what to record, its data type and bounds, default value, unit,
 * professional area and whether it is executed. The item implements IHasExtraProperties itself,
 * starting with an empty ExtraPropertyDictionary, and keeps its WorkItemWarn rules in Warns.
 * IsExecute starts true in every constructor and changes only through IsNeedExecute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.ExtendPropertyManagement.ExtendProperties;

namespace Jalrinix.SopWork.Works
{
    public class WorkItem : AuditedEntity<Guid>, IWorkItem, IMultiTenant, IHasExtraProperties
    {
        /// <summary>
        /// IsExecute is set to true both by this initializer and again in each constructor, and it
        /// has a private setter.
        /// </summary>
        public virtual bool IsExecute { get; private set; } = true;

        /// <summary>
        /// The dictionary starts empty rather than null, so extra-property reads and writes on a
        /// new item have a dictionary to work on.
        /// </summary>
        public virtual ExtraPropertyDictionary ExtraProperties { get; set; } = new ExtraPropertyDictionary();

        protected WorkItem() {
            this.IsExecute = true;

            this.Warns = new Collection<WorkItemWarn>();
        }

        /// <summary>
        /// This constructor assigns Id directly instead of passing it to the base constructor,
        /// which leaves the entity with the same Id.
        /// </summary>
        public WorkItem(Guid id) {
            this.Id = id;

            this.IsExecute = true;

            this.Warns = new Collection<WorkItemWarn>();

        }

        /// <summary>
        /// The constructor leaves UnitId, Unit, Value, GroupNames and the professional fields
        /// unset. Minimum and Maximum are stored as passed, without comparing them.
        /// </summary>
        public WorkItem(Guid id
            , Guid? tenantId
            , Guid workId
            , Guid itemId
            , string itemCode
            , string itemName
            , string itemKey
            , string description
            , bool isRealtime
            , ExtendPropertyDataTypes dataType
            , string dataTypeId
            , int? actionType
            , decimal? maximum
            , decimal? minimum
            , Guid? dataListId
            , int? sortNum
            , string version
            , string remark)
            : base(id)
        {
            this.TenantId = tenantId;
            this.WorkId = workId;
            this.ItemId = itemId;
            this.ItemCode = itemCode;
            this.ItemName = itemName;
            this.ItemKey = itemKey;
            this.Description = description;
            this.IsRealtime = isRealtime;
            this.DataType = dataType;
            this.DataTypeId = dataTypeId;
            this.ActionType = actionType;
            this.Maximum = maximum;
            this.Minimum = minimum;
            this.DataListId = dataListId;
            this.SortNum = sortNum;
            this.Version = version;
            this.Remark = remark;

            this.IsExecute = true;

            this.Warns = new Collection<WorkItemWarn>();
        }

        public virtual Guid? TenantId { get; set; }

        public virtual Guid WorkId { get; set; }

        public string GroupNames { get; set; }
        
        public virtual Guid ItemId { get; set; }
        
        public virtual string ItemCode { get; set; }
        
        public virtual string ItemName { get; set; }
        
        public virtual string ItemKey { get; set; }

        public virtual string Description { get; set; }

        /// <summary>
        /// 是否需要实时采集
        /// </summary>
        public virtual bool IsRealtime { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public virtual ExtendPropertyDataTypes DataType { get; set; }

        /// <summary>
        /// 定义数据类型id:如:数据字典id
        /// </summary>
        public virtual string DataTypeId { get; set; }

        public virtual Guid? UnitId { get; private set; }
        public virtual string Unit { get; private set; }

        /// <summary>
        /// Unit id and unit text are replaced together, so passing null for one clears it.
        /// </summary>
        public virtual WorkItem SetUnit(Guid? unitId,string unit)
        {
            this.UnitId = unitId;
            this.Unit = unit;
            return this;
        }

        /// <summary>
        /// 下限
        /// </summary>
        [Column(nameof(Minimum), TypeName = "decimal(18,2)")]
        public virtual decimal? Minimum { get; set; }

        /// <summary>
        /// 上限
        /// </summary>
        [Column(nameof(Maximum), TypeName = "decimal(18,2)")]
        public virtual decimal? Maximum { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public virtual string Value { get; set; }
        

        /// <summary>
        /// 行为类型：
        /// </summary>
        public virtual int? ActionType { get; set; }

        /// <summary>
        /// 数据字典
        /// </summary>
        public virtual Guid? DataListId { get; set; }

        public virtual int? SortNum { get; set; }

        public virtual string Remark { get; set; }

        /// <summary>
        /// Passing false marks the item as not to be executed; this method is the only way to
        /// change IsExecute after construction.
        /// </summary>
        public virtual WorkItem IsNeedExecute(bool isExecute)
        {
            this.IsExecute = isExecute;
            return this;
        }

        /// <summary>
        /// 专业Id
        /// </summary>
        public virtual Guid? ProfessionalId { get; private set; }
        /// <summary>
        /// 专业名称
        /// </summary>
        public virtual string ProfessionalName { get; private set; }

        /// <summary>
        /// Professional id and name are replaced together.
        /// </summary>
        public virtual WorkItem SetProfessional(Guid? professionalId,string professionalName)
        {
            this.ProfessionalId = professionalId;
            this.ProfessionalName = professionalName;
            return this;
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public virtual string Version { get; set; }

        /// <summary>
        /// 预警
        /// </summary>
        [ForeignKey(nameof(WorkItemWarn.WorkItemId))]
        public virtual ICollection<WorkItemWarn> Warns { get; set; }
    }
}
