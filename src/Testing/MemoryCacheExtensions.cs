/*
 * Lists the string keys a MemoryCache currently holds by reading its non-public entry dictionary
 * through reflection, so tests can inspect cache contents.
 */
using Microsoft.Extensions.Caching.Memory;
using System.Linq;
using System.Reflection;

namespace MiveNo.Basket.Testing
{
    public static class MemoryCacheExtensions
    {
        public static List<string>? GetCacheKeys(this MemoryCache memoryCache)
        {
            var coherentState = typeof(MemoryCache).GetField("_coherentState", BindingFlags.Instance | BindingFlags.NonPublic);
            // When the cache has no _coherentState field, the entry properties are looked up on
            // the MemoryCache itself.
            var value = (dynamic?)coherentState?.GetValue(memoryCache) ?? memoryCache;
            var collection = (PropertyInfo?)value.GetType().GetProperty("EntriesCollection", BindingFlags.Instance | BindingFlags.NonPublic);
            var stringCollection = (PropertyInfo?)value.GetType().GetProperty("StringEntriesCollection", BindingFlags.Instance | BindingFlags.NonPublic);

            if (collection == null)
            {
                collection = stringCollection;
            }

            // OfType drops keys that are not strings. If neither entry property is found, or its
            // value is not an IDictionary, this throws NotSupportedException instead of returning
            // null.
            return (((dynamic?)collection?.GetValue(value))
                as System.Collections.IDictionary)?.Keys
                .OfType<string>()
                .ToList()
                ?? throw new NotSupportedException($"{nameof(MemoryCache)}.EntriesCollection");
        }
    }
}
