/*
 * Declares a repository for WorkTaskResultStatistics entities with one extra query that takes no
 * arguments and returns NeedStatisticWorkTaskResultModel items.
 */
using Jalrinix.SopWork.WorkResults.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SopWork.WorkResults
{
    public interface IWorkTaskResultStatisticsRepository : IRepository<WorkTaskResultStatistics, Guid>
    {
        Task<List<NeedStatisticWorkTaskResultModel>> GetNeedStatisticListAsync();
    }
}
