/*
 * Query type carrying only a settable object type name.
 */
namespace DalveRo.DS.Common.Queries
{
    public sealed class FetchTypeInfo
    {
        public string ObjectType { get; set; }
    }
}
