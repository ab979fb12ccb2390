/*
 * A tenant-scoped inspection item definition. It holds a code, name, key, a real-time collection
 * flag, unit, professional category, and a data type with optional minimum and maximum bounds or
 * an option-list id, plus display order, version and remark. Its warning rules are PatrolItemWarn
 * entities linked through their PatrolItemId foreign key and held in Warns. Every constructor
 * starts Warns as an empty list. PatrolModelItem implements the same IWorkItem interface and
 * carries these fields plus an ItemId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.ExtendPropertyManagement.ExtendProperties;
using Jalrinix.SopWork.PatrolModels;
using Jalrinix.SopWork.Works;

namespace Jalrinix.SopWork.PatrolItems
{
    /// <summary>
    /// 巡检项
    /// </summary>
    public class PatrolItem : FullAuditedAggregateRoot<Guid>
        , IWorkItem, IMultiTenant
    {
        /// <summary>
        /// Constructor for the persistence layer. Warns is still initialized, so it is never null
        /// after construction.
        /// </summary>
        protected PatrolItem()
        {
            Warns = new List<PatrolItemWarn>();
        }
        /// <summary>
        /// Sets only the id. All other properties keep their defaults until assigned.
        /// </summary>
        public PatrolItem(Guid id) : base(id)
        {
            Warns = new List<PatrolItemWarn>();
        }
        /// <summary>
        /// Sets all the definition fields from the arguments. UnitId, Value and Version are not
        /// parameters, so they stay null here.
        /// </summary>
        public PatrolItem(Guid id, Guid? tenantId, string itemCode, string itemName, string itemKey, string description, bool isRealtime,
            string unit, Guid? professionalId, string professionalName,
            ExtendPropertyDataTypes dataType, string dataTypeId,
            decimal? maximum, decimal? minimum, Guid? dataListId,
            int? sortNum, string remark) : base(id)
        {
            TenantId = tenantId;
            ItemCode = itemCode;
            ItemName = itemName;
            ItemKey = itemKey;
            Description = description;
            IsRealtime = isRealtime;
            Unit = unit;
            ProfessionalId = professionalId;
            ProfessionalName = professionalName;
            // DataTypeId is stored alongside the DataType enum, and the two are not checked
            // against each other.
            DataType = dataType;
            DataTypeId = dataTypeId;
            // The bounds may be null, meaning no limit is stored. Their columns are typed
            // decimal(18,2), so storage keeps two decimal places.
            Maximum = maximum;
            Minimum = minimum;
            // Only meaningful when DataType is a list. No check ties the two together here.
            DataListId = dataListId;
            SortNum = sortNum;
            Remark = remark;

            // Starts the item with no warning rules.
            Warns = new List<PatrolItemWarn>();
        }
        /// <summary>
        /// 租户标识
        /// </summary>
        public virtual Guid? TenantId { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public virtual string ItemCode { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public virtual string ItemName { get; set; }
        /// <summary>
        /// 关键字
        /// </summary>
        public virtual string ItemKey { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public virtual string? Description { get; set; }
        /// <summary>
        /// 是否实时采集
        /// </summary>
        public virtual bool IsRealtime { get; set; }
        /// <summary>
        /// 计量单位标识
        /// </summary>
        public virtual Guid? UnitId { get; set; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public virtual string? Unit { get; set; }
        /// <summary>
        /// 专业标识
        /// </summary>
        public virtual Guid? ProfessionalId { get; set; }
        /// <summary>
        /// 专业名称
        /// </summary>
        public virtual string ProfessionalName { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public virtual ExtendPropertyDataTypes DataType { get; set; }
        /// <summary>
        /// 数据类型标识
        /// </summary>
        public virtual string DataTypeId { get; set; }
        /// <summary>
        /// 最低值
        /// </summary>
        [Column("Minimum", TypeName = "decimal(18,2)")]
        public virtual decimal? Minimum { get; set; }
        /// <summary>
        /// 最大值
        /// </summary>
        [Column("Maximum", TypeName = "decimal(18,2)")]
        public virtual decimal? Maximum { get; set; }
        /// <summary>
        /// 列表项标识，当类型为列表时使用
        /// </summary>
        public virtual Guid? DataListId { get; set; }
        /// <summary>
        /// 初始化值（后期扩展使用）
        /// </summary>
        public virtual string? Value { get; set; }
        /// <summary>
        /// 展示排序
        /// </summary>
        public virtual int? SortNum { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public virtual string? Version { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public virtual string? Remark { get; set; }

        /// <summary>
        /// 巡检项预警设置，参数预警
        /// </summary>
        [ForeignKey("PatrolItemId")] //Warns表的PatrolItemId为外键
        public virtual ICollection<PatrolItemWarn> Warns { get; private set; }
    }
}
