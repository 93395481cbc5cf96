/*
 * Query type holding a settable sequence of ICacheItem entries.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Common.Queries
{
    public sealed class FindMyFiles
    {
        public IEnumerable<ICacheItem> Items { get; set; }
    }
}
