// Stand-in for Volo.Abp.EntityFrameworkCore repositories and Volo.Abp.Dapper, which no registry here
// serves; hands on to EF Core. There is no deferred saving: every write is saved at once.
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.EntityFrameworkCore;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public abstract class EfCoreRepository<TDbContext, TEntity, TKey> : IRepository<TEntity, TKey>, ITransientDependency
        where TDbContext : DbContext
        where TEntity : Entity<TKey>
    {
        private readonly IDbContextProvider<TDbContext> _dbContextProvider;

        protected EfCoreRepository(IDbContextProvider<TDbContext> dbContextProvider)
        {
            _dbContextProvider = dbContextProvider;
        }

        protected Task<TDbContext> GetDbContextAsync() => _dbContextProvider.GetDbContextAsync();

        protected async Task<DbSet<TEntity>> GetDbSetAsync() => (await GetDbContextAsync()).Set<TEntity>();

        public async Task<IQueryable<TEntity>> GetQueryableAsync() => await GetDbSetAsync();

        /// <summary>
        /// The queryable with the entity's details included; override to include them.
        /// </summary>
        public virtual Task<IQueryable<TEntity>> WithDetailsAsync() => GetQueryableAsync();

        public async Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            return await FindAsync(id, includeDetails, cancellationToken) ?? throw new EntityNotFoundException(typeof(TEntity), id);
        }

        public Task<TEntity> FindAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            var entity = Expression.Parameter(typeof(TEntity));
            Expression<Func<TKey>> key = () => id;
            var predicate = Expression.Lambda<Func<TEntity, bool>>(Expression.Equal(Expression.Property(entity, nameof(Entity<TKey>.Id)), key.Body), entity);
            return FindAsync(predicate, includeDetails, cancellationToken);
        }

        public async Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            var query = includeDetails ? await WithDetailsAsync() : await GetQueryableAsync();
            return await query.FirstOrDefaultAsync(predicate, cancellationToken);
        }

        /// <summary>
        /// autoSave is ignored and the insert is saved at once. ABP saves only when autoSave is
        /// true and otherwise leaves saving to the unit of work.
        /// </summary>
        public async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            var dbContext = await GetDbContextAsync();
            dbContext.Add(entity);
            await dbContext.SaveChangesAsync(cancellationToken);
            return entity;
        }

        /// <summary>
        /// Also ignores autoSave and saves at once.
        /// </summary>
        public async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            var dbContext = await GetDbContextAsync();
            if (dbContext.Entry(entity).State == EntityState.Detached)
            {
                dbContext.Update(entity);
            }
            await dbContext.SaveChangesAsync(cancellationToken);
            return entity;
        }
    }
}

namespace Volo.Abp.Domain.Repositories.Dapper
{
    public abstract class DapperRepository<TDbContext> where TDbContext : DbContext
    {
        private readonly IDbContextProvider<TDbContext> _dbContextProvider;

        protected DapperRepository(IDbContextProvider<TDbContext> dbContextProvider)
        {
            _dbContextProvider = dbContextProvider;
        }

        protected Task<TDbContext> GetDbContextAsync() => _dbContextProvider.GetDbContextAsync();

        public async Task<IDbConnection> GetDbConnectionAsync() => (await GetDbContextAsync()).Database.GetDbConnection();

        public async Task<IDbTransaction> GetDbTransactionAsync() => (await GetDbContextAsync()).Database.CurrentTransaction?.GetDbTransaction();
    }
}
