/*
 * Pairs a lookup's numeric id with its display value.
 */
namespace DalveRo.SPO.Query.Scheme
{
    internal sealed class LookupItem
    {
        public LookupItem(int id, string value)
        {
            Id = id;
            Value = value;
        }

        public int Id { get; }

        public string Value { get; }
    }
}
