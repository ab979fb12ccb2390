// Stand-in for Volo.Abp.Caching, which no registry here serves; hands on to
// Microsoft.Extensions.Caching.Memory.
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace Volo.Abp.Caching
{
    public interface IDistributedCache<TCacheItem> where TCacheItem : class
    {
        Task<TCacheItem> GetOrAddAsync(string key, Func<Task<TCacheItem>> factory);
    }

    public class DistributedCache<TCacheItem> : IDistributedCache<TCacheItem> where TCacheItem : class
    {
        private readonly IMemoryCache _memoryCache;

        public DistributedCache(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public Task<TCacheItem> GetOrAddAsync(string key, Func<Task<TCacheItem>> factory)
        {
            // Entries stay in process memory with no expiry, unlike ABP's cache, which goes
            // through IDistributedCache.
            return _memoryCache.GetOrCreateAsync(typeof(TCacheItem).FullName + ":" + key, _ => factory());
        }
    }
}
