/*
 * Request objects that are published to subscribers, which may fill Data with items they already
 * hold. After publishing, Hits gives the object IDs found in Data, and Misses gives the requested
 * IDs that are not among them.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;

namespace DalveRo.DS.Query.Events
{
    internal sealed class QueryEditCache
    {
        public QueryEditCache()
        {
            Data = new ICmsData[0];
        }

        public IEnumerable<string> ObjectIds { get; set; }
        public IEnumerable<ICmsData> Data { get; set; }
        public IEnumerable<string> Hits => Data.Select(datum => datum.ObjectId).ToArray();
        /// <summary>
        /// ObjectIds has no default, so ObjectIds must be set before Misses is read. Except also
        /// drops duplicates: requested {a, b, a, c} with hits {b} gives {a, c}.
        /// </summary>
        public IEnumerable<string> Misses => ObjectIds.Except(Hits).ToArray();
    }

    internal sealed class QueryViewCache
    {
        public QueryViewCache()
        {
            Data = new ICmsData[0];
        }

        public IEnumerable<KeyValue> Targets { get; set; }
        public IEnumerable<ICmsData> Data { get; set; }
        public IEnumerable<string> Hits => Data.Select(obj => obj.ObjectId).ToArray();
        /// <summary>
        /// Only the keys of Targets are compared, so the values paired with them have no effect on
        /// Misses.
        /// </summary>
        public IEnumerable<string> Misses => Targets.Select(tgt => tgt.Key).Except(Hits).ToArray();
    }
}
