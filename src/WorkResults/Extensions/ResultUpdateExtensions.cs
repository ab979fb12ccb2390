/*
 * Refreshes an existing result item from a work item model by overwriting its descriptive, type,
 * range, list, ordering and action fields.
 */
using Jalrinix.SopWork.WorkFlows;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    public static class ResultUpdateExtensions
    {
        /// <summary>
        /// Mutates the item in place and returns nothing.
        /// </summary>
        public static void Update(this WorkResultItem item, WorkItemModel workItemModel)
        {
            item.ItemCode = workItemModel.ItemCode;
            item.ItemName = workItemModel.ItemName;
            item.ItemKey = workItemModel.ItemKey;
            item.Description = workItemModel.Description;
            item.IsRealtime = workItemModel.IsRealtime;
            item.DataType = workItemModel.DataType;
            item.DataTypeId = workItemModel.DataTypeId;
            // Value is cleared, not copied, so any previously entered value is lost; ExecTime and
            // Level are left untouched.
            item.Value = null;
            item.Maximum = workItemModel.Maximum;
            item.Minimum = workItemModel.Minimum;
            item.DataListId = workItemModel.DataListId;
            item.SortNum = workItemModel.SortNum;
            item.Remark = workItemModel.Remark;
            item.ExtraProperties = workItemModel.ExtraProperties;
            item.ActionType = workItemModel.ActionType;
        }
    }
}
