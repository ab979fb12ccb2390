using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Repositories;
using System.Threading.Tasks;
using Jalrinix.SopWork.WorkResults.Models;

namespace Jalrinix.SopWork.WorkResults
{
    /// <summary>
    /// 结果项仓储
    /// </summary>
    public interface IWorkResultItemRepository : IRepository<WorkResultItem, Guid>
    {
        /// <summary>
        /// 获取巡检项结果
        /// </summary>
        /// <param name="beginTime">巡检时间（从）</param>
        /// <param name="endTime">巡检时间（到）</param>
        /// <param name="orgId">单位（部门）</param>
        /// <param name="levels">预警级别</param>
        /// <returns></returns>
        Task<List<WorkItemResultModel>> GetWorkItemResultModelAsync(DateTime? beginTime, DateTime? endTime, Guid? orgId, List<int> levels);
    }
}
