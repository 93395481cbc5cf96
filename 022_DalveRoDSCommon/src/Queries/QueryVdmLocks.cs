/*
 * Query type holding an object id and a DescendantLocked flag.
 */
namespace DalveRo.DS.Common.Queries
{
    public sealed class QueryVdmLocks
    {
        public string ObjectId { get; set; }
        public bool DescendantLocked { get; set; }
    }
}
