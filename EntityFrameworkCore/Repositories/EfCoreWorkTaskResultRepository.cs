/*
 * Queries task results for the general list and the audit list. Every public list and count method
 * funnels into one static Filter, passing null for filters it does not offer; lists then go
 * through SortAndPage, while counts skip sorting. Lists may start from WithDetailsAsync, which
 * eager-loads the result graph with split queries, and counts always start from the plain
 * queryable. The abnormal, missing and deferred checks come from specification expressions, so
 * they run inside the database query.
 */
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkResults.Extensions;
using Jalrinix.SopWork.WorkResults.Specifications;
using Jalrinix.SopWork.Works;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    public class EfCoreWorkTaskResultRepository : EfCoreRepository<SopWorkDbContext, WorkTaskResult, Guid>, IWorkTaskResultRepository
    {
        public EfCoreWorkTaskResultRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        public override async Task<IQueryable<WorkTaskResult>> WithDetailsAsync()
        {
            // AsSplitQuery sends one SQL query per included collection instead of one wide join,
            // so points, works, executors, team workers and attachments do not multiply each
            // other's rows.
            return (await GetQueryableAsync())
                .Include(x => x.Points)
                .Include(x => x.Works).ThenInclude(x => x.Items)
                .Include(x => x.Works).ThenInclude(x => x.WorkOrderRecords)
                .Include(x => x.Executors).ThenInclude(x => x.Items)
                .Include(x => x.TeamWorkers)
                .Include(x => x.Attachments)
                .AsSplitQuery();
        }

        /// <summary>
        /// includeDetails defaults to true, so unless a caller passes false, the full graph is
        /// loaded for each returned row.
        /// </summary>
        public async Task<List<WorkTaskResult>> GetListForAuditListAsync(string filter = null, string businessType = null, Guid? workFlowId = null,
            List<Guid> organizationUnitIds = null, List<Guid> userIds = null, DateTime? planBeginTime = null, DateTime? planEndTime = null,
            DateTime? beginTime = null, DateTime? endTime = null, bool? isAbnormal = null, bool? isMissing = null, bool? isDeferred = null,
            bool includeDetails = true, string sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue,
            CancellationToken cancellationToken = default)
        {
            // Arguments are positional: the nulls switch off filters the audit list lacks,
            // organizationUnitIds lands on the department filter, and userIds is the trailing
            // argument matched against any executor.
            var query = Filter(includeDetails ? await WithDetailsAsync() : await GetQueryableAsync(), filter, businessType, null, null,
                workFlowId, null, null, null, planBeginTime, planEndTime, beginTime, endTime, null, null, null, organizationUnitIds, null,
                null, null, null, isAbnormal, isMissing, isDeferred, userIds);
            return await SortAndPage(query, sorting, skipCount, maxResultCount).ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Forwards to the overload below with status and ids null, so for the same shared filters
        /// it gives the same count.
        /// </summary>
        public Task<int> GetCountForAuditListAsync(string filter = null, string businessType = null, Guid? workFlowId = null,
            List<Guid> organizationUnitIds = null, List<Guid> userIds = null, DateTime? planBeginTime = null, DateTime? planEndTime = null,
            DateTime? beginTime = null, DateTime? endTime = null, bool? isAbnormal = null, bool? isMissing = null, bool? isDeferred = null,
            CancellationToken cancellationToken = default)
        {
            return GetCountForAuditListAsync(filter, businessType, workFlowId, organizationUnitIds, userIds, planBeginTime, planEndTime,
                beginTime, endTime, isAbnormal, isMissing, isDeferred, null, null, cancellationToken);
        }

        public async Task<int> GetCountForAuditListAsync(string? filter = null, string? businessType = null, Guid? workFlowId = null,
            List<Guid>? organizationUnitIds = null, List<Guid>? userIds = null, DateTime? planBeginTime = null, DateTime? planEndTime = null,
            DateTime? beginTime = null, DateTime? endTime = null, bool? isAbnormal = null, bool? isMissing = null, bool? isDeferred = null,
            List<int>? status = null, List<Guid>? ids = null, CancellationToken cancellationToken = default)
        {
            // Counts on the plain queryable. The extra status list matches the integer value of
            // Status, and ids limits the count to those task results.
            return await Filter(await GetQueryableAsync(), filter, businessType, null, null, workFlowId, null, null, null,
                planBeginTime, planEndTime, beginTime, endTime, null, null, null, organizationUnitIds, ids, null, null, null,
                isAbnormal, isMissing, isDeferred, userIds, status).CountAsync(cancellationToken);
        }

        /// <summary>
        /// An empty ids list is treated like null and removes no rows, because the ids condition
        /// applies only to a non-empty list.
        /// </summary>
        public async Task<List<WorkTaskResult>> GetListAsync(string filter = null, string businessType = null, string taskResultName = null,
            Guid? objectInstanceId = null, Guid? workFlowId = null, Guid? workTaskId = null, Guid? workInstanceIdentity = null,
            WorkFinishType? finishType = null, DateTime? planBeginTime = null, DateTime? planEndTime = null, DateTime? beginTime = null,
            DateTime? endTime = null, DateTime? downBeginTime = null, DateTime? downEndTime = null, List<WorkResultStatus> statuses = null,
            List<Guid> orgIds = null, List<Guid> ids = null, Guid? executorId = null, Guid? canExecutorId = null, Guid? creatorId = null,
            bool? isAbnormal = null, bool? isMissing = null, bool? isDeferred = null, bool? includeDetails = true, string sorting = null,
            int skipCount = 0, int maxResultCount = int.MaxValue)
        {
            // includeDetails null or false skips the eager loading.
            var query = Filter(includeDetails == true ? await WithDetailsAsync() : await GetQueryableAsync(), filter, businessType,
                taskResultName, objectInstanceId, workFlowId, workTaskId, workInstanceIdentity, finishType, planBeginTime, planEndTime,
                beginTime, endTime, downBeginTime, downEndTime, statuses, orgIds, ids, executorId, canExecutorId, creatorId,
                isAbnormal, isMissing, isDeferred);
            return await SortAndPage(query, sorting, skipCount, maxResultCount).ToListAsync();
        }

        public async Task<int> GetCountAsync(string filter = null, string businessType = null, string taskResultName = null,
            Guid? objectInstanceId = null, Guid? workFlowId = null, Guid? workTaskId = null, Guid? workInstanceIdentity = null,
            WorkFinishType? finishType = null, DateTime? planBeginTime = null, DateTime? planEndTime = null, DateTime? beginTime = null,
            DateTime? endTime = null, DateTime? downBeginTime = null, DateTime? downEndTime = null, List<WorkResultStatus> statuses = null,
            List<Guid> orgIds = null, List<Guid> ids = null, Guid? executorId = null, Guid? canExecutorId = null, Guid? creatorId = null,
            bool? isAbnormal = null, bool? isMissing = null, bool? isDeferred = null, bool? includeDetails = true)
        {
            // Counts on the plain queryable with the same filters as GetListAsync, so a list page
            // and its total agree.
            return await Filter(await GetQueryableAsync(), filter, businessType, taskResultName, objectInstanceId, workFlowId, workTaskId,
                workInstanceIdentity, finishType, planBeginTime, planEndTime, beginTime, endTime, downBeginTime, downEndTime, statuses,
                orgIds, ids, executorId, canExecutorId, creatorId, isAbnormal, isMissing, isDeferred).CountAsync();
        }

        private static IQueryable<WorkTaskResult> SortAndPage(IQueryable<WorkTaskResult> query, string sorting, int skipCount, int maxResultCount)
        {
            // Sorting is a Dynamic LINQ string; null or blank puts the newest CreationTime first.
            // Example: skipCount 20 with maxResultCount 10 returns rows 21 to 30 of that order.
            return query.OrderBy(sorting.IsNullOrWhiteSpace() ? nameof(WorkTaskResult.CreationTime) + " desc" : sorting).PageBy(skipCount, maxResultCount);
        }

        /// <summary>
        /// Built only from expressions, so the same filter runs as SQL whether or not the source
        /// carries includes. The two trailing parameters are supplied only by the audit paths in
        /// this class.
        /// </summary>
        private static IQueryable<WorkTaskResult> Filter(IQueryable<WorkTaskResult> query, string filter, string businessType,
            string taskResultName, Guid? objectInstanceId, Guid? workFlowId, Guid? workTaskId, Guid? workInstanceIdentity,
            WorkFinishType? finishType, DateTime? planBeginTime, DateTime? planEndTime, DateTime? beginTime, DateTime? endTime,
            DateTime? downBeginTime, DateTime? downEndTime, List<WorkResultStatus> statuses, List<Guid> orgIds, List<Guid> ids,
            Guid? executorId, Guid? canExecutorId, Guid? creatorId, bool? isAbnormal, bool? isMissing, bool? isDeferred,
            List<Guid> userIds = null, List<int> status = null)
        {
            // The specification's expression is reused inside isAbnormalResult. Calling
            // AsQueryable on the flattened items lets the expression tree itself be passed to Any,
            // so EF Core can translate it inside the query.
            var abnormal = new IsAbnormalResultSpecification().ToExpression();
            Expression<Func<WorkTaskResult, bool>> isAbnormalResult = x => x.Works.SelectMany(w => w.Items).AsQueryable().Any(abnormal);
            // The id is converted once, outside the expression, so the query compares against a
            // captured string. ExecUserId is then matched with Contains against the Guid's default
            // text form.
            var canExecutor = canExecutorId?.ToString();
            // Time bounds are inclusive; downBeginTime and downEndTime bound CreationTime.
            // objectInstanceId, executorId and userIds match when any child work or executor
            // matches. statuses compares the enum, while status compares its integer value.
            // isAbnormal and isMissing filter separately for true and for false and add nothing
            // when null; isDeferred passes its own value to the specification together with the
            // current local time.
            return query
                .WhereIf(!filter.IsNullOrWhiteSpace(), x => x.TaskResultName.Contains(filter) || x.WorkTaskName.Contains(filter)
                    || x.WorkFlowName.Contains(filter) || x.BusinessName.Contains(filter) || x.BusinessCode.Contains(filter))
                .WhereIf(!businessType.IsNullOrWhiteSpace(), x => x.BusinessType == businessType)
                .WhereIf(!taskResultName.IsNullOrWhiteSpace(), x => x.TaskResultName.Contains(taskResultName))
                .WhereIf(objectInstanceId.HasValue, x => x.Works.Any(w => w.ObjectInstanceId == objectInstanceId))
                .WhereIf(workFlowId.HasValue, x => x.WorkFlowId == workFlowId)
                .WhereIf(workTaskId.HasValue, x => x.WorkTaskId == workTaskId)
                .WhereIf(workInstanceIdentity.HasValue, x => x.WorkInstanceIdentity == workInstanceIdentity)
                .WhereIf(finishType.HasValue, x => x.FinishType == finishType)
                .WhereIf(planBeginTime.HasValue, x => x.PlanBeginTime >= planBeginTime)
                .WhereIf(planEndTime.HasValue, x => x.PlanEndTime <= planEndTime)
                .WhereIf(beginTime.HasValue, x => x.BeginTime >= beginTime)
                .WhereIf(endTime.HasValue, x => x.EndTime <= endTime)
                .WhereIf(downBeginTime.HasValue, x => x.CreationTime >= downBeginTime)
                .WhereIf(downEndTime.HasValue, x => x.CreationTime <= downEndTime)
                .WhereIf(!statuses.IsNullOrEmpty(), x => statuses.Contains(x.Status))
                .WhereIf(!status.IsNullOrEmpty(), x => status.Contains((int)x.Status))
                .WhereIf(!orgIds.IsNullOrEmpty(), x => orgIds.Contains(x.ExecDepartmentId))
                .WhereIf(!ids.IsNullOrEmpty(), x => ids.Contains(x.Id))
                .WhereIf(executorId.HasValue, x => x.Executors.Any(e => e.ExecutorId == executorId))
                .WhereIf(!userIds.IsNullOrEmpty(), x => x.Executors.Any(e => userIds.Contains(e.ExecutorId)))
                .WhereIf(canExecutorId.HasValue, x => x.ExecUserId.Contains(canExecutor))
                .WhereIf(creatorId.HasValue, x => x.CreatorId == creatorId)
                .WhereIf(isAbnormal == true, isAbnormalResult)
                .WhereIf(isAbnormal == false, Not(isAbnormalResult))
                .WhereIf(isMissing == true, new WorkTaskResultIsMissingSpecification(new List<Guid>()).ToExpression())
                .WhereIf(isMissing == false, new WorkTaskResultNotMissingSpecification(new List<Guid>()).ToExpression())
                .WhereIf(isDeferred.HasValue, new WorkTaskResultIsDeferredSpecification(DateTime.Now, isDeferred).ToExpression());
        }

        /// <summary>
        /// Wraps the body in a logical NOT and keeps the original parameters, so the negated lambda
        /// still binds to the same parameter object that the body refers to.
        /// </summary>
        private static Expression<Func<T, bool>> Not<T>(Expression<Func<T, bool>> expression)
        {
            return Expression.Lambda<Func<T, bool>>(Expression.Not(expression.Body), expression.Parameters);
        }
    }
}
