/*
 * Lists and counts tags with optional filters. GetListAsync and GetCountAsync both pass the query
 * through the same Filter, so a page and its total agree on which rows match; only the list call
 * sorts and pages.
 */
using System.Linq.Dynamic.Core;
using Jalrinix.SopWork.Tagging;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    public class EfCoreTagRepository : EfCoreRepository<SopWorkDbContext, Tag, Guid>, ITagRepository
    {
        public EfCoreTagRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        public async Task<List<Tag>> GetListAsync(string? filterText = null, string? name = null, string? description = null,
            string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default)
        {
            var query = Filter(await GetQueryableAsync(), filterText, name, description);
            // Sorting is a Dynamic LINQ string such as "Name desc"; null or blank falls back to
            // ascending Name. PageBy skips skipCount rows and takes maxResultCount, so the
            // defaults return every row.
            return await query.OrderBy(sorting.IsNullOrWhiteSpace() ? nameof(Tag.Name) : sorting)
                .PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
        }

        public async Task<long> GetCountAsync(string? filterText = null, string? name = null, string? description = null,
            CancellationToken cancellationToken = default)
        {
            return await Filter(await GetQueryableAsync(), filterText, name, description).LongCountAsync(cancellationToken);
        }

        /// <summary>
        /// Each null or blank argument leaves its condition out. filterText is a substring match on
        /// name or description, while name and description must match exactly.
        /// </summary>
        private static IQueryable<Tag> Filter(IQueryable<Tag> query, string? filterText, string? name, string? description)
        {
            return query
                .WhereIf(!filterText.IsNullOrWhiteSpace(), x => x.Name.Contains(filterText) || x.Description.Contains(filterText))
                .WhereIf(!name.IsNullOrWhiteSpace(), x => x.Name == name)
                .WhereIf(!description.IsNullOrWhiteSpace(), x => x.Description == description);
        }
    }
}
