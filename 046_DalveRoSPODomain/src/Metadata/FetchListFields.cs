/*
 * Message asking for the fields of a list, identified by web URL and list id, fetched over the
 * given session.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Connect;
  using DalveRo.SPO.Domain.Messages;

  public sealed class FetchListFields : Message {
    public FetchListFields(Message src, string webUrl, string listId, ISession session) : base(src) {
      WebUrl = webUrl;
      ListId = listId;
      Session = session;
    }

    public string WebUrl { get; }
    public string ListId { get; }
    public ISession Session { get; }
  }
}
