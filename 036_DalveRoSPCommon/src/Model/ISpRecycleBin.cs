/*
 * The recycle bin of one web: its relative URL, its items and an emptiness flag.
 */
using System.Collections.Generic;

namespace DalveRo.SP.Common.Model
{
    public interface ISpRecycleBin
    {
        string RelativeWebUrl { get; }
        IEnumerable<ISpRecycledItem> Items { get; }
        bool IsEmpty { get; }
    }
}
