/*
 * Queries workflow snapshots, whose metadata sits in the database and whose snapshot text sits in
 * a blob container keyed by the snapshot id. GetListAsync and GetCountAsync share FilterAsync, so
 * counts match the listed rows. The list is newest first by CreateTime and, when includeSnapshot
 * is true, fills each row's Snapshot with one blob read per row. GetLatestAsync picks a workflow's
 * newest snapshot without touching blobs.
 */
using System.Text;
using Jalrinix.SopWork.WorkFlows;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.BlobStoring;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    public class EfCoreWorkFlowSnapshotRepository : EfCoreRepository<SopWorkDbContext, WorkFlowSnapshot, Guid>, IWorkFlowSnapshotRepository
    {
        private readonly IBlobContainer<WorkFlowSnapshotContainer> _blobContainer;

        public EfCoreWorkFlowSnapshotRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider,
            IBlobContainer<WorkFlowSnapshotContainer> blobContainer) : base(dbContextProvider)
        {
            _blobContainer = blobContainer;
        }

        public async Task<List<WorkFlowSnapshot>> GetListAsync(string KeyWords, Guid? parentId = null, Guid? WorkFlowId = null,
            Guid? DepartmentId = null, string? BusinessType = null, bool? isLatest = false, bool? includeSnapshot = false,
            int skipCount = 0, int maxResultCount = int.MaxValue)
        {
            // Paging runs in the database before any blob is read, so at most maxResultCount blob
            // reads follow.
            var list = await (await FilterAsync(KeyWords, parentId, WorkFlowId, DepartmentId, BusinessType, isLatest))
                .OrderByDescending(x => x.CreateTime).PageBy(skipCount, maxResultCount).ToListAsync();
            if (includeSnapshot == true)
            {
                foreach (var snapshot in list)
                {
                    var bytes = await _blobContainer.GetAllBytesOrNullAsync(snapshot.Id.ToString());
                    // The bytes are decoded as UTF-16 little-endian (Encoding.Unicode); a missing
                    // blob leaves Snapshot null instead of failing.
                    snapshot.Snapshot = bytes == null ? null : Encoding.Unicode.GetString(bytes);
                }
            }
            return list;
        }

        public async Task<int> GetCountAsync(string KeyWords, Guid? parentId = null, Guid? WorkFlowId = null,
            Guid? DepartmentId = null, string? BusinessType = null, bool? isLatest = false, bool? includeSnapshot = false)
        {
            return await (await FilterAsync(KeyWords, parentId, WorkFlowId, DepartmentId, BusinessType, isLatest)).CountAsync();
        }

        public async Task<WorkFlowSnapshot> GetLatestAsync(Guid workFlowId)
        {
            // Returns null when the workflow has no snapshot; among rows with equal CreateTime the
            // query does not fix which one is returned.
            return await (await GetQueryableAsync()).Where(x => x.WorkFlowId == workFlowId)
                .OrderByDescending(x => x.CreateTime).FirstOrDefaultAsync();
        }

        /// <summary>
        /// isLatest keeps the newest snapshot of each workflow; BusinessType is the workflow's.
        /// </summary>
        private async Task<IQueryable<WorkFlowSnapshot>> FilterAsync(string keyWords, Guid? parentId, Guid? workFlowId,
            Guid? departmentId, string? businessType, bool? isLatest)
        {
            var dbContext = await GetDbContextAsync();
            var snapshots = dbContext.WorkFlowSnapshots;
            // Null or blank text and null ids skip their conditions. businessType is checked by a
            // correlated subquery against WorkFlows. isLatest compares each row's CreateTime with
            // the maximum for its WorkFlowId, so two snapshots sharing that maximum are both kept;
            // isLatest null or false adds no condition.
            return snapshots
                .WhereIf(!keyWords.IsNullOrWhiteSpace(), x => x.FlowName.Contains(keyWords) || x.Version.Contains(keyWords) || x.DepartmentName.Contains(keyWords))
                .WhereIf(parentId.HasValue, x => x.ParentId == parentId)
                .WhereIf(workFlowId.HasValue, x => x.WorkFlowId == workFlowId)
                .WhereIf(departmentId.HasValue, x => x.DepartmentId == departmentId)
                .WhereIf(!businessType.IsNullOrWhiteSpace(), x => dbContext.WorkFlows.Any(f => f.Id == x.WorkFlowId && f.BusinessType == businessType))
                .WhereIf(isLatest == true, x => x.CreateTime == snapshots.Where(y => y.WorkFlowId == x.WorkFlowId).Max(y => y.CreateTime));
        }
    }
}
