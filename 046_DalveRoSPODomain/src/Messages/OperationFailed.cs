/*
 * Message signalling that an operation failed, with no detail beyond its source message.
 */
namespace DalveRo.SPO.Domain.Messages {
  public sealed class OperationFailed : Message {
    public OperationFailed(Message src) : base(src) { }
  }
}
