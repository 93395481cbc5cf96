/*
 * Message asking for a property's term set over a session; TermSetSource comes from the property's
 * field and is null without a field, and UseCache defaults to false here.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Connect;
  using DalveRo.SPO.Domain.Messages;

  public sealed class FetchTermSet : Message {
    public FetchTermSet(Message src, IProperty prop, ISession session) : base(src) {
      Property = prop;
      Session = session;
    }

    public IProperty Property { get; }
    public ISession Session { get; }

    public TermSetSource TermSetSource { get { return Property.Field?.TermSetSource; } }
    public bool UseCache { get; set; }
  }
}
