/*
 * Wraps an injected IMemoryCache as a read-through cache. Both GetOrAdd variants return the entry
 * stored under a key, or on a miss call the supplied delegate and keep a non-null result for 30
 * minutes. Remove evicts a key so the next lookup fetches again.
 */
using Microsoft.Extensions.Caching.Memory;

namespace GaldaTra.Common.Helper
{
    public class CacheService
    {
        private readonly IMemoryCache _cache;

        public CacheService(IMemoryCache cache)
        {
            _cache = cache;
        }

        public T GetOrAdd<T>(string cacheKey, Func<T> fetchFromSource) where T : class
        {
            if (!_cache.TryGetValue(cacheKey, out T cachedData))
            {
                cachedData = fetchFromSource();
                // A null result is returned but never cached, so the delegate runs again on every
                // lookup until it yields a value.
                if (cachedData != null)
                {
                    _cache.Set(cacheKey, cachedData, TimeSpan.FromMinutes(30));
                }
            }
            return cachedData;
        }

        public async Task<T> GetOrAddAsync<T>(string cacheKey, Func<Task<T>> fetchFromSource) where T : class
        {
            if (!_cache.TryGetValue(cacheKey, out T cachedData))
            {
                cachedData = await fetchFromSource();
                if (cachedData != null)
                {
                    _cache.Set(cacheKey, cachedData, TimeSpan.FromMinutes(30));
                }
            }
            return cachedData;
        }

        public void Remove(string cacheKey)
        {
            _cache.Remove(cacheKey);
        }
    }
}
