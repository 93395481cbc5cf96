/*
 * Message asking for a property's lookup items over a session; LookupSource comes from the
 * property's field and is null when there is no field, so the property itself must be set.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Connect;
  using DalveRo.SPO.Domain.Messages;

  public sealed class FetchLookupItems : Message {
    public FetchLookupItems(Message src, IProperty prop, ISession session) : base(src) {
      Property = prop;
      Session = session;
    }

    public IProperty Property { get; }
    public ISession Session { get; }

    public LookupSource LookupSource { get { return Property.Field?.LookupSource; } }
  }
}
