/*
 * Takes a read-only snapshot of a cache item for display and search. Values are copied once at
 * construction, so later pin or path changes on the item are not seen. Name and FileName are the
 * last path segments of the item's nix path and file path.
 */
using System.IO;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache.Core
{
    internal sealed class CacheItemData : ISpCacheItemData
    {
        public CacheItemData(ICacheItem item)
        {
            _Initialize(item);
        }

        public bool Pinned { get; private set; }

        public string Name { get; private set; }

        public string Version { get; private set; }

        public string FileName { get; private set; }

        public string NixPath { get; private set; }

        public ICacheId CacheId { get; private set; }

        public bool ContainsIgnoreCase(string searchText)
        {
            // Matches when the text occurs, ignoring case, in any of the four text fields; the pin
            // state and cache id are not searched.
            return Name.ContainsIgnoreCase(searchText)
                || Version.ContainsIgnoreCase(searchText)
                || FileName.ContainsIgnoreCase(searchText)
                || NixPath.ContainsIgnoreCase(searchText);
        }

        void _Initialize(ICacheItem item)
        {
            Pinned = item.Pinned;
            Name = Path.GetFileName(item.NixPath);
            Version = item.Version.ToString();
            FileName = Path.GetFileName(item.FilePath);
            NixPath = item.NixPath;
            CacheId = item.CacheId;
        }
    }
}
