/*
 * Pairs a CMS object with a local file path and a format.
 */
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.MyFiles
{
    public interface ICacheItem
    {
        ICmsObject Object { get; }
        string FilePath { get; }
        string Format { get; }
    }
}
