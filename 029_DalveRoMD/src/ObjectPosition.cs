/*
 * Holds an object's stored id and start offset, as returned by FindObjectWithId.
 */
namespace DalveRo.MD
{
    public sealed class ObjectPosition
    {
        public ObjectPosition(string id, int offset)
        {
            Id = id;
            Offset = offset;
        }

        public string Id { get; private set; }
        public int Offset { get; private set; }
    }
}
