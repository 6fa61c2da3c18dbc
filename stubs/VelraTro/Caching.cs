// Stand-in for VelraTro's cache (VelraTro.Caching.Abstractions), kept in Microsoft's IMemoryCache.
using Microsoft.Extensions.Caching.Memory;

namespace VelraTro.Caching.Abstractions
{
    public interface ICache
    {
        T Get<T>(string key);

        void Set<T>(string key, T value);
    }

    public class InMemoryCache(IMemoryCache cache) : ICache
    {
        public T Get<T>(string key) => cache.Get<T>(key);

        public void Set<T>(string key, T value) => cache.Set(key, value);
    }
}
