/*
 * Domain-service contract for work task results. It can redo a result, identified by id or given
 * as an entity, create a result from a WorkTask for a planned time window, and fetch list
 * statistics for a set of result ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;
using Jalrinix.SopWork.WorkResults.Models;
using Jalrinix.SopWork.WorkTasks;

namespace Jalrinix.SopWork.WorkResults
{
    public interface IWorkTaskResultManager : IDomainService
    {
        /// <summary>
        /// Both ReDoAsync overloads take the same optional executors, planned window and remark.
        /// This one identifies the result by id, and the next receives the entity itself.
        /// </summary>
        Task<WorkTaskResult> ReDoAsync(Guid workTaskResultId, List<Guid>? execUserIds = null,
            DateTime? planBeginTime = null, DateTime? planEndTime = null,
            string? remark = null);
        Task<WorkTaskResult> ReDoAsync(WorkTaskResult workTaskResult, List<Guid>? execUserIds = null,
            DateTime? planBeginTime = null, DateTime? planEndTime = null,
            string? remark = null);

        Task<WorkTaskResult> CreateByWorkTaskAsync(WorkTask workTask, DateTime planBeginTime, DateTime planEndTime);

        /// <summary>
        /// Accepts any IEnumerable of ids, while
        /// IWorkTaskResultDapperRepository.GetStatsForListAsync requires a List.
        /// </summary>
        Task<List<WorkTaskResultStatForListModel>> GetStatsForListAsync(IEnumerable<Guid> workTaskResultIds);
    }
}
