/*
 * Repository of PatrolModel by Guid, adding nothing to the generic operations.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SopWork.PatrolModels
{
    public interface IPatrolModelRepository : IRepository<PatrolModel, Guid>
    {
    }
}
