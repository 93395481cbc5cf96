/*
 * Query type carrying a Trigger and a sequence of object id strings.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Common.Queries
{
    public sealed class FetchVdmTrees
    {
        public string Trigger { get; set; }
        public IEnumerable<string> ObjectIds { get; set; }
    }
}
