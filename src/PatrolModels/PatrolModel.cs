/*
 * Holds a tenant-scoped patrol model as an audited aggregate root. It carries codes and names, the
 * object, department and location it is tied to, and a collection of PatrolModelItem children.
 * Both constructors start Items as an empty list, so callers can add to it at once. SetItems swaps
 * the whole collection in one call and returns the same instance, so it can be chained after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.PatrolModels
{
    public class PatrolModel : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        /// <summary>
        /// Parameterless constructor used when the entity is materialized; it still creates Items,
        /// so the collection is not null right after construction.
        /// </summary>
        protected PatrolModel()
        {
            Items = new List<PatrolModelItem>();
        }
        /// <summary>
        /// objectId is a non-nullable Guid here, so entities built this way always get an ObjectId
        /// value even though the property accepts null.
        /// </summary>
        public PatrolModel(
            Guid id,
            Guid? tenantId,
            string modelCode,
            string modelName,
            string description,
            PatrolModelType? modelType,
            Guid objectId,
            string objectName,
            Guid departmentId,
            string departmentName,
            Guid? locationId,
            string locationName,
            string creatorName,
            int? sortNum,
            string remark)
            : base(id)
        {
            TenantId = tenantId;
            ModelCode = modelCode;
            ModelName = modelName;
            Description = description;
            ModelType = modelType;
            ObjectId = objectId;
            ObjectName = objectName;
            DepartmentId = departmentId;
            DepartmentName = departmentName;
            LocationId = locationId;
            LocationName = locationName;
            CreatorName = creatorName;
            SortNum = sortNum;
            Remark = remark;
            Items = new List<PatrolModelItem>();
        }

        public virtual Guid? TenantId { get; set; }

        public virtual string ModelCode { get; set; }

        public virtual string ModelName { get; set; }

        public virtual string Description { get; set; }

        public virtual PatrolModelType? ModelType { get; set; }

        public virtual Guid? ObjectId { get; set; }

        public virtual string ObjectName { get; set; }

        public virtual Guid DepartmentId { get; set; }

        public virtual string DepartmentName { get; set; }

        public virtual Guid? LocationId { get; set; }

        public virtual string LocationName { get; set; }
        public virtual string CreatorName { get; set; }



        public virtual int? SortNum { get; set; }

        public virtual string Remark { get; set; }

        /// <summary>
        /// Children are linked through their PatrolModelId column; the private setter leaves
        /// SetItems as the only way to replace the collection from outside the class.
        /// </summary>
        [ForeignKey("PatrolModelId")]
        public virtual ICollection<PatrolModelItem> Items { get; private set; }

        public virtual PatrolModel SetItems(List<PatrolModelItem> items)
        {
            Items = items;
            return this;
        }
    }
}
