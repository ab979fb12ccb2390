/*
 * One name/value option belonging to a DataList. It is identified by the pair of DataListId and
 * Name, not by an Id of its own, which matches the rule in DataList.AddItem that names are unique
 * within a list.
 */
using System;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.DataLists
{
    /// <summary>
    /// 数据列表项
    /// </summary>
    public class DataListItem : Entity
    {
        private DataListItem() { }
        public DataListItem(
            Guid dataListId,
            string name,
            string value)
        {
            DataListId = dataListId;
            Name = name;
            Value = value;
        }
        /// <summary>
        /// 可选项列表标识
        /// </summary>
        public Guid DataListId { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Composite key: two items with the same DataListId and Name are the same entity.
        /// </summary>
        public override object[] GetKeys()
        {
            return new object[]
            {
                DataListId,
                Name
            };
        }
    }
}
