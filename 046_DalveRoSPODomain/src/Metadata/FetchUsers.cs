/*
 * Message asking for users for a property over a session; UserSource is null when the property is
 * null, but the property's field is read without a null check.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Connect;
  using DalveRo.SPO.Domain.Messages;

  public sealed class FetchUsers : Message {
    public FetchUsers(Message src, IProperty prop, ISession session) : base(src) {
      Property = prop;
      Session = session;
    }

    public IProperty Property { get; }
    public ISession Session { get; }

    public UserSource UserSource { get { return Property?.Field.UserSource; } }
  }
}
