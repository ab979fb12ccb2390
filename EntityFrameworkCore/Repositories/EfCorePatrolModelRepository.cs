/*
 * Reads patrol models through the SopWork EF Core context. WithDetailsAsync eager-loads each
 * model's Items and, under every item, its Warns, so callers starting from it get both levels
 * without further queries.
 */
using Jalrinix.SopWork.PatrolModels;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    public class EfCorePatrolModelRepository : EfCoreRepository<SopWorkDbContext, PatrolModel, Guid>, IPatrolModelRepository
    {
        public EfCorePatrolModelRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        public override async Task<IQueryable<PatrolModel>> WithDetailsAsync()
        {
            return (await GetQueryableAsync()).Include(x => x.Items).ThenInclude(x => x.Warns);
        }
    }
}
