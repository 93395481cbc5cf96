/*
 * A read-only view of one cached item: its pin state, names, version, path and cache id, with a
 * case-insensitive text search.
 */
namespace DalveRo.SP.Common.Model
{
    public interface ISpCacheItemData
    {
        bool Pinned { get; }
        string Name { get; }
        string Version { get; }
        string FileName { get; }
        string NixPath { get; }
        ICacheId CacheId { get; }
        bool ContainsIgnoreCase(string searchText);
    }
}
