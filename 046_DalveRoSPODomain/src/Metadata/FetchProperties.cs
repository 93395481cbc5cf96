/*
 * Message asking for the properties of a CMS object over a session, carrying both for the handler
 * as given.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Cms;
  using DalveRo.SPO.Domain.Connect;
  using DalveRo.SPO.Domain.Messages;

  public sealed class FetchProperties : Message {
    public FetchProperties(Message src, ICmsObject obj, ISession session) : base(src) {
      Object = obj;
      Session = session;
    }

    public ICmsObject Object { get; }
    public ISession Session { get; }
  }
}
