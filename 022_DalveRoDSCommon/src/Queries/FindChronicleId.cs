/*
 * Query type holding an ObjectId and a ChronicleId, both settable strings.
 */
namespace DalveRo.DS.Common.Queries
{
    public sealed class FindChronicleId
    {
        public string ObjectId { get; set; }
        public string ChronicleId { get; set; }
    }
}
