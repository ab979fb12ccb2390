/*
 * Repository of WorkTask by Guid, adding nothing to the generic operations.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SopWork.WorkTasks
{
    public interface IWorkTaskRepository : IRepository<WorkTask, Guid>
    {
    }
}
