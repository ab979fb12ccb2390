/*
 * Reads data lists through the SopWork EF Core context. WithDetailsAsync adds the Items collection
 * to the base queryable, so any query built from it loads each list's items in the same request.
 */
using Jalrinix.SopWork.DataLists;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    public class EfCoreDataListRepository : EfCoreRepository<SopWorkDbContext, DataList, Guid>, IDataListRepository
    {
        public EfCoreDataListRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        public override async Task<IQueryable<DataList>> WithDetailsAsync()
        {
            return (await GetQueryableAsync()).Include(x => x.Items);
        }
    }
}
