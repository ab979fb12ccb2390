/*
 * Defines a tenant-scoped, soft-deletable tag with a name and an optional description.
 */
using System;
using Volo.Abp;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.Tagging
{
    public class Tag : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        public virtual Guid? TenantId { get; set; }

        public virtual string Name { get; set; }

        public virtual string Description { get; set; }

        public Tag()
        {
        }

        /// <summary>
        /// Validates before assigning: name must be non-null and at most 255 characters, and
        /// description at most 2048. The public parameterless constructor skips these checks.
        /// </summary>
        public Tag(Guid id, string name, string description = null)
        {
            Id = id;
            Check.NotNull(name, nameof(name));
            Check.Length(name, nameof(name), 255);
            Check.Length(description, nameof(description), 2048);

            Name = name;
            Description = description;
        }
    }
}
