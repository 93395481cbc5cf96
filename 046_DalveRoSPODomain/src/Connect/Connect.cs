/*
 * A message type that adds nothing to the Message base.
 */
namespace DalveRo.SPO.Domain.Connect
{
    public sealed class Connect : Message
    {
        public Connect(string src) : base(src) { }
    }
}
