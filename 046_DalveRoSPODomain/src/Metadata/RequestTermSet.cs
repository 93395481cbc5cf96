/*
 * Request for a property's term set; unlike the fetch message, UseCache defaults to true, and
 * TermSetSource comes from the property's field.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Messages;

  public sealed class RequestTermSet : Message {
    public RequestTermSet(string src, IProperty prop) : base(src) {
      Property = prop;
    }

    public bool UseCache { get; set; } = true;

    public IProperty Property { get; }
    public TermSetSource TermSetSource { get { return Property.Field?.TermSetSource; } }
  }
}
