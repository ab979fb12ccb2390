/*
 * Holds per-result counts of objects by completion and outcome, tied to one task result by
 * WorkTaskResultId.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SopWork.WorkResults
{
    /// <summary>
    /// 任务视图统计
    /// </summary>
    public class WorkTaskResultStatistics : Entity<Guid>
    {
        /// <summary>
        /// The parameterless constructor exists for the persistence layer.
        /// </summary>
        protected WorkTaskResultStatistics() { }

        /// <summary>
        /// A new row counts every object as not completed; e.g. a total of 8 gives 8 not completed
        /// and 0 completed, normal, abnormal and missing. Later updates go through plain setters,
        /// which check nothing, so keeping completed plus not completed equal to the total is up to
        /// the caller.
        /// </summary>
        public WorkTaskResultStatistics(Guid id, Guid workTaskResultId, int objectTotalCount)
        {
            Id = id;
            WorkTaskResultId = workTaskResultId;
            ObjectTotalCount = objectTotalCount;

            ObjectNotCompletedCount = objectTotalCount;
            ObjectCompletedCount = 0;
            ObjectNormalCount = 0;
            ObjectAbnormalCount = 0;
            ObjectMissingCount = 0;
        }

        public virtual Guid WorkTaskResultId { get; set; }

        /// <summary>
        /// 设备总数
        /// </summary>
        public int ObjectTotalCount { get; set; }

        /// <summary>
        /// 已完成设备数
        /// </summary>
        public int ObjectCompletedCount { get; set; }
        /// <summary>
        /// 未完成设备数
        /// </summary>
        public int ObjectNotCompletedCount { get; set; }

        /// <summary>
        /// 正常设备数
        /// </summary>
        public int ObjectNormalCount { get; set; }
        /// <summary>
        /// 异常设备数
        /// </summary>
        public int ObjectAbnormalCount { get; set; }
        /// <summary>
        /// 缺测设备
        /// </summary>
        public int ObjectMissingCount { get; set; }
    }
}
