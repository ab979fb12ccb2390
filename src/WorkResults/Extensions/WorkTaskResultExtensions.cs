/*
 * Classifies work task results by lateness, completion, outcome and missed items, each rule with a
 * list helper that filters and returns a new list. Lateness compares EndTime, or the current local
 * time while EndTime is unset, with PlanEndTime. Completion is read from Status; the outcome and
 * missing checks first require completion, then ask WorkResultExtensions about each work, which in
 * turn asks WorkItemResultExtensions about each item. The deferred and completion rules are
 * repeated as query expressions in the specification classes of this namespace.
 */
using global::Volo.Abp.Specifications;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    /// <summary>
    /// 统一方法扩展
    /// </summary>
    public static class WorkTaskResultExtensions
    {
        #region 是否延迟

        /// <summary>
        /// 是否延迟
        /// </summary>
        /// <returns></returns>
        public static bool Deferred(this WorkTaskResult result)
        {
            // E.g. with PlanEndTime 10:00, EndTime 10:05 is deferred; no EndTime is deferred only
            // once the local clock passes 10:00.
            if (result.EndTime != null && result.EndTime > result.PlanEndTime)
            {
                return true;
            }
            else if (result.EndTime == null && DateTime.Now > result.PlanEndTime)
            {
                // DateTime.Now is local time, so stored PlanEndTime values must use the same time
                // base for this comparison to hold.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取已延迟
        /// </summary>
        /// <returns></returns>
        public static List<WorkTaskResult> Deferred(this List<WorkTaskResult> list)
        {
            // Evaluated in memory against the current clock, so repeated calls can give different
            // lists for unfinished results.
            return list.Where(x => x.Deferred()).ToList();
        }

        /// <summary>
        /// 是否不延迟
        /// </summary>
        /// <returns></returns>
        public static bool NotDeferred(this WorkTaskResult result)
        {
            // Mirror of Deferred with <=, so an EndTime exactly equal to PlanEndTime counts as on
            // time.
            if (result.EndTime != null && result.EndTime <= result.PlanEndTime)
            {
                return true;
            }
            else if (result.EndTime == null && DateTime.Now <= result.PlanEndTime)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取已不延迟
        /// </summary>
        /// <returns></returns>
        public static List<WorkTaskResult> NotDeferred(this List<WorkTaskResult> list)
        {
            return list.Where(x => x.NotDeferred()).ToList();
        }

        #endregion 是否延迟

        #region 是否完成

        /// <summary>
        /// 是否完成
        /// </summary>
        /// <returns></returns>
        public static bool IsCompleted(this WorkTaskResult result)
        {
            // Must stay in line with WorkTaskResultIsCompletedSpecification, which lists the same
            // three statuses for queries.
            List<WorkResultStatus> states = new List<WorkResultStatus>() {
                WorkResultStatus.Completed,
                WorkResultStatus.CompletedWithDeviation,
                WorkResultStatus.Signed,
            };

            return states.Contains(result.Status);
        }

        /// <summary>
        /// 获取已完成
        /// </summary>
        /// <returns></returns>
        public static List<WorkTaskResult> Completed(this List<WorkTaskResult> list)
        {
            return list.Where(x => IsCompleted(x)).ToList();
        }

        #endregion 是否完成

        #region 是否未完成

        /// <summary>
        /// 是否未完成
        /// </summary>
        /// <returns></returns>
        public static bool NotCompleted(this WorkTaskResult result)
        {
            // A status in neither this list nor the completed one makes both IsCompleted and
            // NotCompleted false.
            List<WorkResultStatus> states = new List<WorkResultStatus>() {
                WorkResultStatus.UnStart,
                WorkResultStatus.InProcess,
            };

            return states.Contains(result.Status);
        }

        /// <summary>
        /// 获取未完成
        /// </summary>
        /// <returns></returns>
        public static List<WorkTaskResult> NotCompleted(this List<WorkTaskResult> list)
        {
            return list.Where(x => NotCompleted(x)).ToList();
        }

        #endregion 是否未完成

        #region 是否正常

        /// <summary>
        /// 是否正常
        /// </summary>
        /// <returns></returns>
        public static bool IsNormalResult(this WorkTaskResult workResult)
        {
            if (IsCompleted(workResult))
            {
                // Each work is judged by WorkResultExtensions.IsNormalResult, which itself needs
                // the work's IsCompleted flag; an empty Works list makes a completed task result
                // normal.
                return workResult.Works.All(i => i.IsNormalResult());
            }

            return false;
        }

        /// <summary>
        /// 获取正常
        /// </summary>
        /// <returns></returns>
        public static List<WorkTaskResult> Normal(this List<WorkTaskResult> list)
        {
            return list.Where(x => IsNormalResult(x)).ToList();
        }

        /// <summary>
        /// 是否不正常、异常
        /// </summary>
        /// <returns></returns>
        public static bool IsAbnormalResult(this WorkTaskResult workResult)
        {
            if (IsCompleted(workResult))
            {
                // True as soon as one completed work has an abnormal item; an uncompleted work
                // never counts.
                return workResult.Works.Any(i => i.IsAbnormalResult());
            }

            return false;
        }

        /// <summary>
        /// 获取不正常、异常
        /// </summary>
        /// <returns></returns>
        public static List<WorkTaskResult> Abnormal(this List<WorkTaskResult> list)
        {
            return list.Where(x => IsAbnormalResult(x)).ToList();
        }

        #endregion 是否正常

        #region 是否遗漏

        /// <summary>
        /// 是否遗漏
        /// </summary>
        /// <returns></returns>
        public static bool IsMissingResult(this WorkTaskResult workResult, List<Guid> runningStatuss)
        {
            // Both the task result's Status and, per work, the work's completion flag and running
            // status are checked; the status list is passed through unchanged.
            return IsCompleted(workResult)
                && workResult.Works.Any(i => i.IsMissingResult(runningStatuss));
        }

        /// <summary>
        /// 获取遗漏
        /// </summary>
        /// <returns></returns>
        public static List<WorkTaskResult> Missing(this List<WorkTaskResult> list, List<Guid> runningStatuss)
        {
            return list.Where(x => IsMissingResult(x, runningStatuss)).ToList();
        }

        #endregion 是否遗漏
    }
}
