// Stand-in for Volo.Abp.Ddd.Domain (domain services and their module), which no registry here serves.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Guids;
using Volo.Abp.Linq;
using Volo.Abp.Modularity;

namespace Volo.Abp.Domain.Services
{
    public interface IDomainService : ITransientDependency
    {
    }

    /// <summary>
    /// Without Autofac there is no property injection, so the helpers have working defaults.
    /// </summary>
    public abstract class DomainService : IDomainService
    {
        /// <summary>
        /// GuidGenerator is SimpleGuidGenerator, not the sequential generator ABP registers, and
        /// Logger discards all output.
        /// </summary>
        public IGuidGenerator GuidGenerator { get; set; } = new SimpleGuidGenerator();

        public ILogger Logger { get; set; } = NullLogger.Instance;

        public IAsyncQueryableExecuter AsyncExecuter { get; set; } = new AsyncQueryableExecuter();
    }
}

namespace Volo.Abp.Linq
{
    public interface IAsyncQueryableExecuter
    {
        Task<T> FirstOrDefaultAsync<T>(IQueryable<T> queryable, CancellationToken cancellationToken = default);
    }

    public class AsyncQueryableExecuter : IAsyncQueryableExecuter
    {
        public Task<T> FirstOrDefaultAsync<T>(IQueryable<T> queryable, CancellationToken cancellationToken = default)
        {
            // Runs synchronously through FirstOrDefault, whereas ABP's executer uses the query
            // provider's async method when one is available.
            return Task.FromResult(queryable.FirstOrDefault());
        }
    }
}

namespace Volo.Abp.Domain
{
    public class AbpDddDomainModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddMemoryCache();
            context.Services.AddSingleton(typeof(IDistributedCache<>), typeof(DistributedCache<>));
        }
    }
}
