using DalveRo.Library.X;

namespace DalveRo.SP.Event
{
    /// <summary>
    /// Payload naming the container that was removed.
    /// </summary>
    internal sealed class ContainerRemovedEvent
    {
        public ContainerRemovedEvent(IXId xid)
        {
            Id = xid;
        }
        public IXId Id { get; private set; }
    } //End of class ContainerRemovedEvent
} //End of namespace DalveRo.SP.Event
