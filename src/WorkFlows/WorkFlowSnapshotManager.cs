/*
 * Stores workflow snapshots in two places: the row goes through the snapshot repository, and the
 * Snapshot text is saved as a blob named after the snapshot's Id. Creating writes the blob and
 * then inserts the row. Reading loads the row by id, or by workflow and version, and returns null
 * if none is found. It then fills Snapshot from the blob.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Volo.Abp.BlobStoring;
using Volo.Abp.Domain.Services;
using Volo.Abp.Uow;

namespace Jalrinix.SopWork.WorkFlows
{
    /// <summary>
    /// 快照管理
    /// </summary>
    public class WorkFlowSnapshotManager : DomainService,IWorkFlowSnapshotManager
    {
        private readonly IBlobContainer<WorkFlowSnapshotContainer> _blobContainer;
        private readonly IWorkFlowSnapshotRepository _workFlowSnapshotRepository;

        public WorkFlowSnapshotManager(IBlobContainer<WorkFlowSnapshotContainer> blobContainer, IWorkFlowSnapshotRepository workFlowSnapshotRepository)
        {
            _blobContainer = blobContainer;
            _workFlowSnapshotRepository = workFlowSnapshotRepository;
        }

        [UnitOfWork(isTransactional: true)]
        public virtual async Task<WorkFlowSnapshot> CreateAsync(WorkFlowSnapshot entity)
        {

            // Encoding.Unicode is UTF-16, so reading must decode with the same encoding. A null
            // Snapshot makes GetBytes throw before anything is saved, and the true argument
            // overwrites an existing blob of the same name.
            var bytes = Encoding.Unicode.GetBytes(entity.Snapshot);
            await _blobContainer.SaveAsync(entity.Id.ToString(), bytes, true).ConfigureAwait(false);
            return await _workFlowSnapshotRepository.InsertAsync(entity).ConfigureAwait(false);
        }
        public virtual async Task<WorkFlowSnapshot> GetAsync(Guid id)
        {
            var entity = await _workFlowSnapshotRepository.FindAsync(id).ConfigureAwait(false);

            if (entity == null)
            {
                return null!;
            }
            await SetSnapshot(entity).ConfigureAwait(false);
            return entity;
        }

        private async Task SetSnapshot(WorkFlowSnapshot entity)
        {
            try
            {
                // A missing blob yields null bytes, which makes GetString throw. The catch logs
                // the error and leaves Snapshot as loaded, so the entity is still returned without
                // its text.
                var bytes = await _blobContainer.GetAllBytesOrNullAsync(entity.Id.ToString()).ConfigureAwait(false);
                entity.Snapshot = Encoding.Unicode.GetString(bytes);
            }
            catch (Exception ex)
            {
                Logger.LogError("读取快照出错！");
                Logger.LogException(ex);
            }
        }

        public async Task<WorkFlowSnapshot> GetByVersionAsync(Guid workFlowId, string version)
        {
            var entity = await _workFlowSnapshotRepository
                .FindAsync(x => x.WorkFlowId == workFlowId && x.Version == version)
                .ConfigureAwait(false);
            if (entity == null)
            {
                return null!;
            }
            await SetSnapshot(entity).ConfigureAwait(false);

            return entity;
        }
    }
}
