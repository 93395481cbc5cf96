/*
 * Parameterless system messages that ask for a dump and for a shutdown.
 */
namespace DalveRo.SPO.Domain.Messages {
  public sealed class Dump : Message {
    public Dump() : base() { }
  }

  public sealed class Shutdown : Message {
    public Shutdown() : base() { }
  }
}
