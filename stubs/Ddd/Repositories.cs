// Stand-in for Volo.Abp.Ddd.Domain (repositories), which no registry here serves.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity, TKey> where TEntity : Entity<TKey>
    {
        /// <summary>
        /// Throws an EntityNotFoundException when no entity has this id.
        /// </summary>
        Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default);

        Task<TEntity> FindAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default);

        Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default);

        Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);

        Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);

        Task<IQueryable<TEntity>> GetQueryableAsync();
    }

    public static class RepositoryExtensions
    {
        public static async Task<bool> AnyAsync<TEntity, TKey>(this IRepository<TEntity, TKey> repository, Expression<Func<TEntity, bool>> predicate)
            where TEntity : Entity<TKey>
        {
            // These use synchronous LINQ operators and take no cancellation token, unlike ABP's
            // async repository queries.
            return (await repository.GetQueryableAsync()).Any(predicate);
        }

        public static async Task<int> CountAsync<TEntity, TKey>(this IRepository<TEntity, TKey> repository, Expression<Func<TEntity, bool>> predicate)
            where TEntity : Entity<TKey>
        {
            return (await repository.GetQueryableAsync()).Count(predicate);
        }

        public static async Task<TResult> MaxAsync<TEntity, TKey, TResult>(this IRepository<TEntity, TKey> repository, Expression<Func<TEntity, TResult>> selector)
            where TEntity : Entity<TKey>
        {
            return (await repository.GetQueryableAsync()).Max(selector);
        }
    }
}

namespace Volo.Abp.Domain.Entities
{
    /// <summary>
    /// The entity type and id appear only in the message, whereas ABP's exception also exposes them
    /// as properties.
    /// </summary>
    public class EntityNotFoundException : AbpException
    {
        public EntityNotFoundException(Type entityType, object id)
            : base($"There is no such an entity. Entity type: {entityType.FullName}, id: {id}")
        {
        }
    }
}
