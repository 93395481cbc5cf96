/*
 * Message carrying text to post; the two-argument constructor leaves Type at its enum default.
 */
namespace DalveRo.SPO.Domain.Messages {
  using DalveRo.Kit.Models;

  public sealed class MessagePosted : Message {
    public MessagePosted(Message src, string msg) : base(src) {
      Message = msg;
    }
    public MessagePosted(Message src, string msg, TextType type) : base(src) {
      Message = msg;
      Type = type;
    }

    public string Message { get; }
    public TextType Type { get; }
  }
}
