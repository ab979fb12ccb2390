/*
 * Domain-service contract to create a workflow snapshot, fetch one by id, or fetch the one
 * matching a workflow and version string.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Jalrinix.SopWork.WorkFlows
{
    public interface IWorkFlowSnapshotManager : IDomainService
    {
        Task<WorkFlowSnapshot> CreateAsync(WorkFlowSnapshot entity);
        Task<WorkFlowSnapshot> GetAsync(Guid id);
        Task<WorkFlowSnapshot> GetByVersionAsync(Guid workFlowId, string version);
    }
}
