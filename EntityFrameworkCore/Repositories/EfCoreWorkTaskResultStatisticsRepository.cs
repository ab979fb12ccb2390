using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkResults.Extensions;
using Jalrinix.SopWork.WorkResults.Models;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    public class EfCoreWorkTaskResultStatisticsRepository : EfCoreRepository<SopWorkDbContext, WorkTaskResultStatistics, Guid>, IWorkTaskResultStatisticsRepository
    {
        public EfCoreWorkTaskResultStatisticsRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Task results with no statistics row yet, or not yet completed, each with its row.
        /// </summary>
        public async Task<List<NeedStatisticWorkTaskResultModel>> GetNeedStatisticListAsync()
        {
            var dbContext = await GetDbContextAsync();
            var completed = new WorkTaskResultIsCompletedSpecification().ToExpression();
            // Not run here; it is translated as a subquery inside the join below.
            var results = dbContext.WorkTaskResults.Where(completed);
            // Left join: statistics is null when no row exists. A result with several statistics
            // rows appears once per row.
            return await (from result in dbContext.WorkTaskResults
                          join row in dbContext.WorkTaskResultStatistics on result.Id equals row.WorkTaskResultId into rows
                          from statistics in rows.DefaultIfEmpty()
                          where statistics == null || !results.Any(x => x.Id == result.Id)
                          select new NeedStatisticWorkTaskResultModel
                          {
                              TenantId = result.TenantId,
                              WorkTaskResult = result,
                              WorkTaskResultStatistics = statistics
                          }).ToListAsync();
        }
    }
}
