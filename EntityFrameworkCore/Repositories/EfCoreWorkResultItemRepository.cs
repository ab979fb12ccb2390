/*
 * Builds report rows for work result items by joining each item to its work result and that work
 * result's task result, then narrowing by execution time, department and level.
 */
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkResults.Models;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    public class EfCoreWorkResultItemRepository : EfCoreRepository<SopWorkDbContext, WorkResultItem, Guid>, IWorkResultItemRepository
    {
        public EfCoreWorkResultItemRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Items executed in [beginTime, endTime], of task results of the department, at the given levels.
        /// </summary>
        public async Task<List<WorkItemResultModel>> GetWorkItemResultModelAsync(DateTime? beginTime, DateTime? endTime, Guid? orgId, List<int> levels)
        {
            var dbContext = await GetDbContextAsync();
            // These are inner joins: an item whose work result or task result row is absent is
            // dropped rather than returned with nulls.
            var query = from item in dbContext.WorkResultItems
                        join work in dbContext.WorkResults on item.WorkResultId equals work.Id
                        join result in dbContext.WorkTaskResults on work.WorkTaskResultId equals result.Id
                        select new WorkItemResultModel { WorkTaskResult = result, WorkResult = work, WorkResultItem = item };
            // Both time bounds are inclusive and apply to the item's ExecTime. The department
            // comes from the task result, and a null or empty levels list keeps every level.
            return await query
                .WhereIf(beginTime.HasValue, x => x.WorkResultItem.ExecTime >= beginTime)
                .WhereIf(endTime.HasValue, x => x.WorkResultItem.ExecTime <= endTime)
                .WhereIf(orgId.HasValue, x => x.WorkTaskResult.ExecDepartmentId == orgId)
                .WhereIf(!levels.IsNullOrEmpty(), x => levels.Contains(x.WorkResultItem.Level))
                .ToListAsync();
        }
    }
}
