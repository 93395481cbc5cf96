/*
 * A read-only result holding an action key, a recycle bin, the directory names of restored items
 * and an error.
 */
using System.Collections.Generic;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Message
{
    public interface IFetchRecycleBinResponse
    {
        int ActionKey { get; }
        ISpRecycleBin RecycleBin { get; }
        IEnumerable<string> RestoredItemDirNames { get; }
        System.Exception Error { get; }
    }
}
