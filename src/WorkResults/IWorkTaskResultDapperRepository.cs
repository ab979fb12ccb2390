/*
 * Transient-registered contract for reading work task results. It offers statistics for a given
 * set of result ids, plus an audit list and its count. The list can filter by text, business type,
 * workflow, organization units, users, planned and actual time ranges, abnormal, missing and
 * deferred flags, statuses and ids, with sorting and paging.
 */
using Jalrinix.SopWork.WorkResults.Models;
using Volo.Abp.DependencyInjection;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using System;

namespace Jalrinix.SopWork.WorkResults
{
    public interface IWorkTaskResultDapperRepository : ITransientDependency
    {
        /// <summary>
        /// Returns one statistics model per requested result id list entry, as defined by
        /// WorkTaskResultStatForListModel.
        /// </summary>
        Task<List<WorkTaskResultStatForListModel>> GetStatsForListAsync(List<Guid> workTaskResultIds);

        /// <summary>
        /// Every filter is optional. includeDetails defaults to true, and paging defaults to
        /// skipping nothing and taking up to int.MaxValue rows.
        /// </summary>
        Task<List<WorkTaskResult>> GetListForAuditListAsync(
            string? filter = null, string? businessType = null,
            Guid? workFlowId = null,
            List<Guid>? organizationUnitIds = null, List<Guid>? userIds = null,
            DateTime? planBeginTime = null, DateTime? planEndTime = null, DateTime? beginTime = null, DateTime? endTime = null,
            bool? isAbnormal = null, bool? isMissing = null, bool? isDeferred = null,
            List<int>? status = null, List<Guid>? ids = null,
            bool includeDetails = true,
            string? sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue,
            CancellationToken cancellationToken = default
            );

        /// <summary>
        /// Takes the same filters as GetListForAuditListAsync without includeDetails, sorting or
        /// paging, so identical filter values give the total for a page.
        /// </summary>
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
