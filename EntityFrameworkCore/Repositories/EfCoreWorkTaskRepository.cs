/*
 * Provides the standard EF Core repository for work tasks over the SopWork context and adds no
 * queries beyond the base class.
 */
using Jalrinix.SopWork.WorkTasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    public class EfCoreWorkTaskRepository : EfCoreRepository<SopWorkDbContext, WorkTask, Guid>, IWorkTaskRepository
    {
        public EfCoreWorkTaskRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }
    }
}
