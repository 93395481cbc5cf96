/*
 * Exposes a node's data through its id.
 */
namespace DalveRo.Library.X
{
    public interface IXNodeData
    {
        IXId Id { get; }
    }
}
