/*
 * Reads work results, either alone or joined to their task results. GetCountAsync and GetListAsync
 * feed the same FilterAsync; the list starts from WithDetailsAsync so items and work order records
 * load, while the count runs on the plain queryable. GetListModelsAsync and GetCountModelsAsync
 * share GetModelsAsync, which pairs each detailed work result with its task result and filters on
 * the task result's plan window. An asset filter makes FilterAsync read matching rows before it
 * returns its query.
 */
using System.Linq.Dynamic.Core;
using Jalrinix.SopWork.PatrolModels;
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkResults.Models;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    public class EfCoreWorkResultRepository : EfCoreRepository<SopWorkDbContext, WorkResult, Guid>, IWorkResultRepository
    {
        public EfCoreWorkResultRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Eager-loads Items and WorkOrderRecords; used by the list and the joined models, not by
        /// GetCountAsync.
        /// </summary>
        public override async Task<IQueryable<WorkResult>> WithDetailsAsync()
        {
            return (await GetQueryableAsync()).Include(x => x.Items).Include(x => x.WorkOrderRecords);
        }

        public async Task<int> GetCountAsync(Guid? workFlowId, Guid? workFlowPointId, Guid? workTaskId, Guid? workId, Guid? workTaskResultId,
            PatrolModelType? modelType, Guid? objectId, Guid? objectInstanceId, string? objectInstanceCode,
            int? unlockType, Guid? executorId, int? status, bool? isCompleted, DateTime? beginTime, DateTime? endTime,
            string keyWords, string? businessType = null, List<Guid>? assetIds = null)
        {
            return await (await FilterAsync(await GetQueryableAsync(), workFlowId, workFlowPointId, workTaskId, workId, workTaskResultId, modelType,
                objectId, objectInstanceId, objectInstanceCode, unlockType, executorId, status, isCompleted, beginTime, endTime,
                keyWords, businessType, assetIds)).CountAsync();
        }

        public async Task<List<WorkResult>> GetListAsync(Guid? workFlowId, Guid? workFlowPointId, Guid? workTaskId, Guid? workId, Guid? workTaskResultId,
            PatrolModelType? modelType, Guid? objectId, Guid? objectInstanceId, string? objectInstanceCode,
            int? unlockType, Guid? executorId, int? status, bool? isCompleted, DateTime? beginTime, DateTime? endTime,
            string keyWords, string? businessType = null, List<Guid>? assetIds = null,
            string? sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue)
        {
            var query = await FilterAsync(await WithDetailsAsync(), workFlowId, workFlowPointId, workTaskId, workId, workTaskResultId, modelType,
                objectId, objectInstanceId, objectInstanceCode, unlockType, executorId, status, isCompleted, beginTime, endTime,
                keyWords, businessType, assetIds);
            // Sorting is a Dynamic LINQ string; null or blank sorts by SortNum ascending. PageBy
            // skips and then takes, so the defaults return the whole filtered set.
            return await query.OrderBy(sorting.IsNullOrWhiteSpace() ? nameof(WorkResult.SortNum) : sorting)
                .PageBy(skipCount, maxResultCount).ToListAsync();
        }

        public async Task<List<WorkResultModel>> GetListModelsAsync(Guid? objectInstanceId, DateTime? planBeginTime, DateTime? planEndTime,
            int skipCount = 0, int maxResultCount = int.MaxValue)
        {
            // Orders with the newest planned task first; paging applies to the joined pairs.
            return await (await GetModelsAsync(objectInstanceId, planBeginTime, planEndTime))
                .OrderByDescending(x => x.WorkTaskResult.PlanBeginTime).PageBy(skipCount, maxResultCount).ToListAsync();
        }

        public async Task<int> GetCountModelsAsync(Guid? objectInstanceId, DateTime? planBeginTime, DateTime? planEndTime)
        {
            return await (await GetModelsAsync(objectInstanceId, planBeginTime, planEndTime)).CountAsync();
        }

        private async Task<IQueryable<WorkResultModel>> GetModelsAsync(Guid? objectInstanceId, DateTime? planBeginTime, DateTime? planEndTime)
        {
            var dbContext = await GetDbContextAsync();
            // Inner join on WorkTaskResultId: a work result without a matching task result never
            // appears. Each null bound is ignored; planBeginTime bounds the task's PlanBeginTime
            // from below and planEndTime bounds its PlanEndTime from above, both inclusive.
            return from work in await WithDetailsAsync()
                   join result in dbContext.WorkTaskResults on work.WorkTaskResultId equals result.Id
                   where (objectInstanceId == null || work.ObjectInstanceId == objectInstanceId)
                         && (planBeginTime == null || result.PlanBeginTime >= planBeginTime)
                         && (planEndTime == null || result.PlanEndTime <= planEndTime)
                   select new WorkResultModel { WorkTaskResult = result, WorkResult = work };
        }

        private async Task<IQueryable<WorkResult>> FilterAsync(IQueryable<WorkResult> query, Guid? workFlowId, Guid? workFlowPointId,
            Guid? workTaskId, Guid? workId, Guid? workTaskResultId, PatrolModelType? modelType, Guid? objectId, Guid? objectInstanceId,
            string? objectInstanceCode, int? unlockType, Guid? executorId, int? status, bool? isCompleted, DateTime? beginTime,
            DateTime? endTime, string keyWords, string? businessType, List<Guid>? assetIds)
        {
            // The context is needed for the businessType subquery, which reads the business type
            // from the work result's task result, not from the work result.
            var dbContext = await GetDbContextAsync();
            // Every null, blank or empty argument leaves its condition out. beginTime bounds
            // StartTime and endTime bounds FinishTime, both inclusive; keyWords is a substring
            // match over name, code, object and instance fields.
            query = query
                .WhereIf(workFlowId.HasValue, x => x.WorkFlowId == workFlowId)
                .WhereIf(workFlowPointId.HasValue, x => x.WorkFlowPointId == workFlowPointId)
                .WhereIf(workTaskId.HasValue, x => x.WorkTaskId == workTaskId)
                .WhereIf(workId.HasValue, x => x.WorkId == workId)
                .WhereIf(workTaskResultId.HasValue, x => x.WorkTaskResultId == workTaskResultId)
                .WhereIf(modelType.HasValue, x => x.ModelType == modelType)
                .WhereIf(objectId.HasValue, x => x.ObjectId == objectId)
                .WhereIf(objectInstanceId.HasValue, x => x.ObjectInstanceId == objectInstanceId)
                .WhereIf(!objectInstanceCode.IsNullOrWhiteSpace(), x => x.ObjectInstanceCode == objectInstanceCode)
                .WhereIf(unlockType.HasValue, x => x.UnlockType == unlockType)
                .WhereIf(executorId.HasValue, x => x.ExecutorId == executorId)
                .WhereIf(status.HasValue, x => x.Status == status)
                .WhereIf(isCompleted.HasValue, x => x.IsCompleted == isCompleted)
                .WhereIf(beginTime.HasValue, x => x.StartTime >= beginTime)
                .WhereIf(endTime.HasValue, x => x.FinishTime <= endTime)
                .WhereIf(!keyWords.IsNullOrWhiteSpace(), x => x.WorkName.Contains(keyWords) || x.WorkCode.Contains(keyWords)
                    || x.ObjectName.Contains(keyWords) || x.ObjectInstanceName.Contains(keyWords) || x.ObjectInstanceCode.Contains(keyWords))
                .WhereIf(!businessType.IsNullOrWhiteSpace(), x => dbContext.WorkTaskResults.Any(r => r.Id == x.WorkTaskResultId && r.BusinessType == businessType));
            // Without asset ids the query is returned untouched and nothing has been read yet.
            if (assetIds.IsNullOrEmpty())
            {
                return query;
            }
            // The asset id is an extra property, kept as JSON text, so it is matched after reading.
            var assets = assetIds.Select(x => x.ToString()).ToList();
            // Runs the other filters now and brings back only Id and ExtraProperties. A row is
            // kept when its assetId text equals the ToString form of one requested Guid. Example:
            // asking for one Guid keeps a row whose assetId holds that Guid's default lower-case,
            // hyphenated text, and drops rows without the key.
            var ids = (await query.Select(x => new { x.Id, x.ExtraProperties }).ToListAsync())
                .Where(x => x.ExtraProperties.TryGetValue("assetId", out var assetId) && assets.Contains(assetId?.ToString()))
                .Select(x => x.Id).ToList();
            // The matched ids become an IN list on the original query, so callers can still sort,
            // page or count it in the database; no match gives an empty result.
            return query.Where(x => ids.Contains(x.Id));
        }
    }
}
