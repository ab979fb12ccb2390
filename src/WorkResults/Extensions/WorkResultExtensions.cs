/*
 * Classifies work results by completion, outcome and missed items. Completion is read only from
 * the IsCompleted flag; once complete, normal and abnormal are decided per item through
 * WorkItemResultExtensions. The missing checks also need the result to be in a running status,
 * meaning a null status id or one found in the caller's list of running status ids. Each list
 * helper filters with its predicate and returns a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    /// <summary>
    /// 统一方法扩展
    /// </summary>
    public static class WorkResultExtensions
    {
        public static bool IsRunningStatus(this WorkResult workResult, List<Guid> runningStatuss)
        {
            // A result without a status id counts as running whatever the list holds; the list is
            // read only when the id is set, so it must be non-null only for such results.
            if (workResult.ResultStatusId == null)
            {
                return true;
            }

            if (workResult.ResultStatusId != null)
            {
                return runningStatuss.Contains(workResult.ResultStatusId.Value);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        /// <returns></returns>
        public static bool IsComplete(this WorkResult workResult)
        {
            // Completion comes from the stored flag alone, not from item ExecTime values.
            return workResult.IsCompleted;
        }

        /// <summary>
        /// 获取已完成
        /// </summary>
        /// <returns></returns>
        public static List<WorkResult> Complete(this List<WorkResult> workResults)
        {
            return workResults.Where(i => IsComplete(i)).ToList();
        }

        /// <summary>
        /// 获取未完成
        /// </summary>
        /// <returns></returns>
        public static List<WorkResult> NotComplete(this List<WorkResult> workResults)
        {
            return workResults.Where(i => !IsComplete(i)).ToList();
        }

        /// <summary>
        /// 是否正常
        /// </summary>
        /// <returns></returns>
        public static bool IsNormalResult(this WorkResult workResult)
        {
            if (IsComplete(workResult))
            {
                // All is true for an empty Items list, so a completed result with no items counts
                // as normal.
                return workResult.Items.All(i => i.IsNormalResult());
            }

            return false;
        }

        /// <summary>
        /// 获取正常
        /// </summary>
        /// <returns></returns>
        public static List<WorkResult> Normal(this List<WorkResult> workResults)
        {
            return workResults.Where(i => IsNormalResult(i)).ToList();
        }

        /// <summary>
        /// 是否异常
        /// </summary>
        /// <returns></returns>
        public static bool IsAbnormalResult(this WorkResult workResult)
        {
            if (IsComplete(workResult))
            {
                // Any is false for empty Items, so such a result is never abnormal.
                return workResult.Items.Any(i => i.IsAbnormalResult());
            }

            return false;
        }

        /// <summary>
        /// 获取异常
        /// </summary>
        /// <returns></returns>
        public static List<WorkResult> Abnormal(this List<WorkResult> workResults)
        {
            return workResults.Where(i => IsAbnormalResult(i)).ToList();
        }

        /// <summary>
        /// 是否遗漏
        /// </summary>
        /// <returns></returns>
        public static bool IsMissingResult(this WorkResult workResult, List<Guid> runningStatuss)
        {
            if (IsComplete(workResult) && IsRunningStatus(workResult, runningStatuss))
            {
                // E.g. a completed, running result with items executed, executed, not executed is
                // missing; WorkResultIsMissingSpecification instead requires that no item was
                // executed.
                return workResult.Items.Any(i => i.ExecTime == null);
            }

            return false;
        }

        /// <summary>
        /// 获取遗漏
        /// </summary>
        /// <returns></returns>
        public static List<WorkResult> Missing(this List<WorkResult> workResults, List<Guid> runningStatuss)
        {
            return workResults.Where(i => IsMissingResult(i, runningStatuss)).ToList();
        }

        /// <summary>
        /// 获取遗漏的项
        /// </summary>
        /// <returns></returns>
        public static List<WorkResultItem> GetMissingItemResult(this WorkResult workResult, List<Guid> runningStatuss)
        {
            // Returned empty rather than null when the result is not complete or not in a running
            // status.
            List<WorkResultItem> missingItems = new List<WorkResultItem>();
            if (IsComplete(workResult) && IsRunningStatus(workResult, runningStatuss))
            {
                missingItems.AddRange(workResult.Items.Where(x => x.ExecTime == null));
            }

            return missingItems;
        }
    }
}
