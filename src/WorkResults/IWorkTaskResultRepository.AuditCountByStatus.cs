/*
 * One part of the partial IWorkTaskResultRepository contract. It adds an audit-list count whose
 * filter parameters match IWorkTaskResultDapperRepository.GetCountForAuditListAsync one for one,
 * including organization units, users, time ranges, flags, statuses and ids.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Repositories;
using System.Threading.Tasks;
using System.Threading;

namespace Jalrinix.SopWork.WorkResults
{
    public partial interface IWorkTaskResultRepository : IRepository<WorkTaskResult, Guid>
    {
        Task<int> GetCountForAuditListAsync(
            string? filter = null, string? businessType = null,
            Guid? workFlowId = null,
            List<Guid>? organizationUnitIds = null, List<Guid>? userIds = null,
            DateTime? planBeginTime = null, DateTime? planEndTime = null, DateTime? beginTime = null, DateTime? endTime = null,
            bool? isAbnormal = null, bool? isMissing = null, bool? isDeferred = null,
            List<int>? status = null, List<Guid>? ids = null,
            CancellationToken cancellationToken = default
            );
    }
}
