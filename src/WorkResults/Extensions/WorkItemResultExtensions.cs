/*
 * Classifies single result items: an item is complete once ExecTime has a value, and a complete
 * item is normal when Level is 5 or 0 and abnormal otherwise. The list helpers filter with these
 * predicates and return a new list each time. An item without ExecTime is neither normal nor
 * abnormal, so Normal and Abnormal need not together cover the input.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    /// <summary>
    /// 统一方法扩展
    /// </summary>
    public static class WorkItemResultExtensions
    {
        /// <summary>
        /// 是否完成
        /// </summary>
        /// <returns></returns>
        public static bool IsComplete(this WorkResultItem item)
        {
            // Level plays no part; only the presence of ExecTime counts.
            return item.ExecTime.HasValue;
        }

        /// <summary>
        /// 获取已完成
        /// </summary>
        /// <returns></returns>
        public static List<WorkResultItem> Complete(this List<WorkResultItem> items)
        {
            return items.Where(x => IsComplete(x)).ToList();
        }

        /// <summary>
        /// 是否正常
        /// </summary>
        /// <returns></returns>
        public static bool IsNormalResult(this WorkResultItem item)
        {
            if (IsComplete(item))
            {
                // E.g. Level 0 or 5 returns true; Level 2 returns false here and true from
                // IsAbnormalResult.
                return item.Level == 5 || item.Level == 0;
            }

            return false;
        }

        /// <summary>
        /// 获取已正常
        /// </summary>
        /// <returns></returns>
        public static List<WorkResultItem> Normal(this List<WorkResultItem> items)
        {
            return items.Where(x => IsNormalResult(x)).ToList();
        }

        /// <summary>
        /// 是否异常
        /// </summary>
        /// <returns></returns>
        public static bool IsAbnormalResult(this WorkResultItem item)
        {
            if (IsComplete(item))
            {
                return item.Level != 5 && item.Level != 0;
            }

            return false;
        }

        /// <summary>
        /// 获取已异常
        /// </summary>
        /// <returns></returns>
        public static List<WorkResultItem> Abnormal(this List<WorkResultItem> items)
        {
            return items.Where(x => IsAbnormalResult(x)).ToList();
        }
    }
}
