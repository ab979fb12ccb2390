/*
 * An inspection item placed inside one inspection model, identified by PatrolModelId. It carries
 * the same descriptive fields as PatrolItem, plus an ItemId and an ActionType. Its own warning
 * rules are PatrolModelItemWarn entities, linked through their PatrolModelItemId foreign key and
 * held in Warns. Unlike PatrolItem, Warns has a public setter. IHasExtraProperties adds a
 * dictionary for values without dedicated columns. The entity is audited for creation and
 * modification only and is filtered by tenant.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.SopWork.PatrolItems;
using Jalrinix.ExtendPropertyManagement.ExtendProperties;
using Jalrinix.SopWork.Works;

namespace Jalrinix.SopWork.PatrolModels
{
    /// <summary>
    /// 巡检模型依赖的巡检项
    /// </summary>
    public class PatrolModelItem : AuditedEntity<Guid>
        , IWorkItem, IMultiTenant, IHasExtraProperties
    {
        /// <summary>
        /// Initialized inline, so every instance starts with an empty dictionary rather than null.
        /// </summary>
        public virtual ExtraPropertyDictionary ExtraProperties { get; set; } = new ExtraPropertyDictionary();

        /// <summary>
        /// Constructor for the persistence layer. Warns starts as an empty list.
        /// </summary>
        protected PatrolModelItem()
        {
            Warns = new List<PatrolModelItemWarn>();
        }

        /// <summary>
        /// Sets only the id. PatrolModelId, ItemId and the other fields keep their defaults.
        /// </summary>
        public PatrolModelItem(Guid id) : base(id)
        {
            Warns = new List<PatrolModelItemWarn>();
        }

        /// <summary>
        /// Takes no itemId, dataTypeId, unitId, actionType, value or version. After this
        /// constructor, ItemId is Guid.Empty and those other fields are null until assigned.
        /// </summary>
        public PatrolModelItem(Guid id, Guid? tenantId, Guid patrolModelId,
            string itemCode, string itemName, string itemKey, string description, bool isRealtime,
            string unit, Guid? professionalId, string professionalName,
            ExtendPropertyDataTypes dataType,
            decimal? maximum, decimal? minimum, Guid? dataListId,
            int? sortNum, string remark) : base(id)
        {
            TenantId = tenantId;
            // Ties the item to its inspection model.
            PatrolModelId = patrolModelId;
            ItemCode = itemCode;
            ItemName = itemName;
            ItemKey = itemKey;
            Description = description;
            IsRealtime = isRealtime;
            Unit = unit;
            ProfessionalId = professionalId;
            ProfessionalName = professionalName;
            // Unlike PatrolItem's constructor, DataTypeId is not set here, only the DataType enum.
            DataType = dataType;
            Maximum = maximum;
            Minimum = minimum;
            DataListId = dataListId;
            SortNum = sortNum;
            Remark = remark;

            // Starts the item with no warning rules.
            Warns = new List<PatrolModelItemWarn>();
        }

        /// <summary>
        /// 租户标识
        /// </summary>
        public virtual Guid? TenantId { get; set; }
        /// <summary>
        /// 巡检模型标识
        /// </summary>
        public Guid PatrolModelId { get; set; }

        #region 依赖项目巡检项数据
        /// <summary>
        /// 巡检项标识
        /// </summary>
        public virtual Guid ItemId { get; set; }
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
        /// 动作类型（预留扩展设备控制）
        /// </summary>
        public virtual int? ActionType { get; set; }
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
        /// 初始化值（预留后期扩展使用）
        /// </summary>
        public virtual string? Value { get; set; }
        /// <summary>
        /// 列表项标识，当类型为列表时使用
        /// </summary>
        public virtual Guid? DataListId { get; set; }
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
        #endregion

        /// <summary>
        /// 巡检项预警设置，参数预警
        /// </summary>
        [ForeignKey("PatrolModelItemId")] //Warns表的PatrolModelItemId为外键
        public virtual ICollection<PatrolModelItemWarn> Warns { get; set; }
    }
}
