/*
 * Declares the query methods of the work task result repository as two list-and-count pairs: one
 * pair for the audit list and one for general queries. Each count method takes the same filters as
 * its list method. Every filter parameter defaults to null, so callers pass only the criteria they
 * need. Only the list methods take sorting and paging arguments.
 */
using Jalrinix.SopWork.Works;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SopWork.WorkResults
{
    public partial interface IWorkTaskResultRepository : IRepository<WorkTaskResult, Guid>
    {
        /// <summary>
        /// With the defaults skipCount 0 and maxResultCount int.MaxValue, no page limit is passed
        /// unless the caller sets one. includeDetails is a plain bool that defaults to true.
        /// </summary>
        Task<List<WorkTaskResult>> GetListForAuditListAsync(
        string filter = null,
        string businessType = null,
        Guid? workFlowId = null,
        List<Guid> organizationUnitIds = null,
        List<Guid> userIds = null,
        DateTime? planBeginTime = null,
        DateTime? planEndTime = null,
        DateTime? beginTime = null,
        DateTime? endTime = null,
        bool? isAbnormal = null,
        bool? isMissing = null,
        bool? isDeferred = null,

        bool includeDetails = true,
        string sorting = null,
        int skipCount = 0,
        int maxResultCount = int.MaxValue,
        CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the same filter set as GetListForAuditListAsync. It has no sorting, paging or
        /// includeDetails arguments because it returns a single number.
        /// </summary>
        Task<int> GetCountForAuditListAsync(
        string filter = null,
        string businessType = null,
        Guid? workFlowId = null,
        List<Guid> organizationUnitIds = null,
        List<Guid> userIds = null,
        DateTime? planBeginTime = null,
        DateTime? planEndTime = null,
        DateTime? beginTime = null,
        DateTime? endTime = null,
        bool? isAbnormal = null,
        bool? isMissing = null,
        bool? isDeferred = null,

        CancellationToken cancellationToken = default);
        /// <summary>
        /// Accepts a wider filter set than the audit list, adding taskResultName, objectInstanceId,
        /// workTaskId, workInstanceIdentity, finishType, the down time range, statuses, orgIds,
        /// ids, executorId, canExecutorId and creatorId. Unlike the audit variant, includeDetails
        /// is nullable here and no CancellationToken is accepted.
        /// </summary>
        Task<List<WorkTaskResult>> GetListAsync(
        string filter = null,
        string businessType = null,
        string taskResultName = null,
        Guid? objectInstanceId = null,
        Guid? workFlowId = null,
        Guid? workTaskId = null,
        Guid? workInstanceIdentity = null,
        WorkFinishType? finishType = null,
        DateTime? planBeginTime = null,
        DateTime? planEndTime = null,
        DateTime? beginTime = null,
        DateTime? endTime = null,
        DateTime? downBeginTime = null,
        DateTime? downEndTime = null,
        List<WorkResultStatus> statuses = null,
        List<Guid> orgIds = null,
        List<Guid> ids = null,
        Guid? executorId = null,
        Guid? canExecutorId = null,
        Guid? creatorId = null,
        bool? isAbnormal = null,
        bool? isMissing = null,
        bool? isDeferred = null,
        bool? includeDetails = true,
        string sorting = null,
        int skipCount = 0,
        int maxResultCount = int.MaxValue

        );

        /// <summary>
        /// Repeats the filters of GetListAsync to produce a total. It keeps the nullable
        /// includeDetails parameter but has no sorting or paging.
        /// </summary>
        Task<int> GetCountAsync(
       string filter = null,
       string businessType = null,
       string taskResultName = null,
       Guid? objectInstanceId = null,
       Guid? workFlowId = null,
       Guid? workTaskId = null,
       Guid? workInstanceIdentity = null,
       WorkFinishType? finishType = null,
       DateTime? planBeginTime = null,
       DateTime? planEndTime = null,
       DateTime? beginTime = null,
       DateTime? endTime = null,
       DateTime? downBeginTime = null,
       DateTime? downEndTime = null,
       List<WorkResultStatus> statuses = null,
       List<Guid> orgIds = null,
       List<Guid> ids = null,
       Guid? executorId = null,
       Guid? canExecutorId = null,
       Guid? creatorId = null,
        bool? isAbnormal = null,
        bool? isMissing = null,
        bool? isDeferred = null,
        bool? includeDetails = true
       );

    }
}
