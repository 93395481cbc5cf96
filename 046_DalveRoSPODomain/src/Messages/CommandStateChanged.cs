/*
 * Message signalling a change in command state, raised with a string source.
 */
namespace DalveRo.SPO.Domain.Messages {
  public sealed class CommandStateChanged : Message {
    public CommandStateChanged(string src) : base(src) { }
  }
}
