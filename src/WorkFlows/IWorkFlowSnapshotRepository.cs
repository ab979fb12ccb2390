/*
 * Repository for workflow snapshots. It adds a paged, filtered list, a matching count, and a
 * lookup of the latest snapshot for a workflow.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Repositories;
using System.Threading.Tasks;

namespace Jalrinix.SopWork.WorkFlows
{
    /// <summary>
    /// 工作流快照仓储
    /// </summary>
    public interface IWorkFlowSnapshotRepository : IRepository<WorkFlowSnapshot, Guid>
    {
        /// <summary>
        /// Filters by keyword, parent, workflow, department and business type. isLatest and
        /// includeSnapshot default to false, and paging defaults to skipping nothing and taking up
        /// to int.MaxValue rows.
        /// </summary>
        Task<List<WorkFlowSnapshot>> GetListAsync(string KeyWords,
            Guid? parentId = null, Guid? WorkFlowId = null, Guid? DepartmentId = null, string? BusinessType = null,
            bool? isLatest = false, bool? includeSnapshot = false,
            int skipCount = 0, int maxResultCount = int.MaxValue);
        /// <summary>
        /// Takes the same filters as GetListAsync without paging, so pass the same values to both
        /// to pair a page with its total.
        /// </summary>
        Task<int> GetCountAsync(string KeyWords,
            Guid? parentId = null, Guid? WorkFlowId = null, Guid? DepartmentId = null, string? BusinessType = null,
            bool? isLatest = false, bool? includeSnapshot = false);
        /// <summary>
        /// 获取指定工作流最新快照
        /// </summary>
        /// <param name="workFlowId"></param>
        /// <returns></returns>
        Task<WorkFlowSnapshot> GetLatestAsync(Guid workFlowId);
    }
}
