/*
 * Request, raised from a string source, for the users of the given property.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Messages;

  public sealed class RequestUsers : Message {
    public RequestUsers(string src, IProperty prop) : base(src) {
      Property = prop;
    }

    public IProperty Property { get; }
  }
}
