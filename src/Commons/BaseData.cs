/*
 * A reference-data record keyed by Guid. It holds a code with an optional name, value, color,
 * default flag, sort order, status and remark, and can point to a parent by both id and code.
 * FullAuditedEntity adds creation, modification and soft-deletion audit fields, and IMultiTenant
 * lets ABP scope records by TenantId. DataType is not among the constructor's parameters, so it
 * keeps the enum's default value until it is assigned.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.Commons
{
    /// <summary>
    /// 基础数据
    /// </summary>
    public class BaseData : FullAuditedEntity<Guid>, IMultiTenant
    {
        /// <summary>
        /// 租户标识
        /// </summary>
        public virtual Guid? TenantId { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public virtual BaseDataType DataType { get; set; }
        /// <summary>
        /// 父标识
        /// </summary>
        public virtual Guid? ParentId { get; set; }
        /// <summary>
        /// 父编码
        /// </summary>
        public virtual string? ParentCode { get; set; }
        /// <summary>
        /// 编码/值
        /// </summary>
        public virtual string Code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public virtual string? Name { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public virtual string? Value { get; set; }
        /// <summary>
        /// 颜色（状态）
        /// </summary>
        public virtual string? Color { get; set; }
        /// <summary>
        /// 是否默认
        /// </summary>
        public virtual bool? IsDefault { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public virtual int? SortNum { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public virtual int Status { get; set; } = 1;
        /// <summary>
        /// 备注
        /// </summary>
        public virtual string? Remark { get; set; }

        /// <summary>
        /// Parameterless constructor, reachable only from subclasses, so the persistence layer can
        /// create an instance and then fill its properties. Status starts at 1 only on this path.
        /// </summary>
        protected BaseData() { }

        /// <summary>
        /// Copies each argument onto its property. The status argument replaces the initializer's
        /// 1, so passing 0 stores 0.
        /// </summary>
        public BaseData(Guid id, Guid? tenantId, Guid? parentId, string? parentCode, string code, string? name, string? value, string? color,
            bool? isDefault, int? sortNum, int status, string? remark)
          : base(id)
        {
            TenantId = tenantId;
            ParentId = parentId;
            ParentCode = parentCode;
            Code = code;
            Name = name;
            Value = value;
            Color = color;
            IsDefault = isDefault;
            SortNum = sortNum;
            Status = status;
            Remark = remark;
        }
    }
}
