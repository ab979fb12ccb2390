/*
 * An aggregate root holding a tenant's named list of name/value options, plus a usage counter.
 * AddItem adds an option only if no option with that name exists, and RemoveItem removes options
 * by name. Both return the list, so calls can be chained. DataListManager.UseAsync raises
 * UsageCount by one. DecreaseUsageCount never takes the counter below zero, and it leaves a value
 * that is already zero or less unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Volo.Abp;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Threading;

namespace Jalrinix.SopWork.DataLists
{
    /// <summary>
    /// 数据列表管理
    /// </summary>
    public class DataList : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        /// <summary>
        /// Tenant owning the list. IMultiTenant lets ABP filter lists by this value.
        /// </summary>
        public virtual Guid? TenantId { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public virtual string Name { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public virtual string Description { get; set; }
        /// <summary>
        /// 数据项
        /// </summary>
        public virtual ICollection<DataListItem> Items { get; private set; }

        /// <summary>
        /// 添加数据项
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual DataList AddItem(NameValue item)
        {
            // Names are compared with ordinal string equality. When the name already exists, the
            // call changes nothing and the existing value is kept, not replaced.
            if (!Items.Any(x => x.Name == item.Name))
            {
                // The item takes this list's Id as its DataListId. Both constructors set Id
                // through base(id) before any item can be added.
                Items.Add(new DataListItem(Id, item.Name, item.Value));
            }
            return this;
        }
        /// <summary>
        /// 添加数据项
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual DataList AddItem(string name, string value)
        {
            // Same duplicate-name rule as the NameValue overload: "a" added twice keeps only the
            // first value.
            if (!Items.Any(x => x.Name == name))
            {
                Items.Add(new DataListItem(Id, name, value));
            }
            return this;
        }
        /// <summary>
        /// 移除数据项
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual DataList RemoveItem(string name)
        {
            // Removes every item whose name matches. If none match, the list is unchanged.
            Items.RemoveAll(x => x.Name == name);
            return this;
        }

        /// <summary>
        /// 使用统计（巡检项引用次数）
        /// </summary>
        public virtual int UsageCount { get; set; }
        /// <summary>
        /// 增加使用统计
        /// </summary>
        /// <param name="number"></param>
        public virtual void IncreaseUsageCount(int number = 1)
        {
            // No bounds check, so a negative number lowers the count.
            UsageCount += number;
        }
        /// <summary>
        /// 减少使用统计
        /// </summary>
        /// <param name="number"></param>
        public virtual void DecreaseUsageCount(int number = 1)
        {
            // Stops here when the counter is already zero or below, leaving it unchanged.
            if (UsageCount <= 0)
            {
                return;
            }
            // Clamps at zero. For example, UsageCount 2 with number 5 gives 2 - 5 = -3, which is 0
            // or less, so UsageCount becomes 0 instead of -3.
            if (UsageCount - number <= 0)
            {
                UsageCount = 0;
                return;
            }

            UsageCount -= number;
        }

        /// <summary>
        /// Creates an empty Items collection, so AddItem and RemoveItem work on an instance built
        /// without arguments.
        /// </summary>
        protected DataList()
        {
            Items = new System.Collections.ObjectModel.Collection<DataListItem>();
        }

        public DataList(
            Guid id,
            string name,
            string description = null,
            Guid? tenantId = null)
            : base(id)
        {
            TenantId = tenantId;
            Name = name;
            Description = description;


            // Every new list starts with no items.
            Items = new System.Collections.ObjectModel.Collection<DataListItem>();
        }
    }
}
