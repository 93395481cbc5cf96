/*
 * Cache folder settings: the root and base folder paths, which Reload refreshes.
 */
namespace DalveRo.SP.Common.Model
{
    public interface ISpCacheConfig
    {
        string CacheRootFolderPath { get; }
        string CacheBaseFolderPath { get; }
        void Reload();
    }
}
