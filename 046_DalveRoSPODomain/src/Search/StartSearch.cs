/*
 * Message that starts a search in a container over a session; WebUrl, ListId and ListUrl are read
 * straight from the container, so it must be non-null.
 */
namespace DalveRo.SPO.Domain.Search {
  using DalveRo.SPO.Domain.Cms;
  using DalveRo.SPO.Domain.Connect;
  using DalveRo.SPO.Domain.Messages;

  public sealed class StartSearch : Message {
    public StartSearch(Message src, ICmsObject container, string entryId, ISession session) : base(src) {
      Container = container;
      EntryIdHint = entryId;
      Session = session;
    }

    public ICmsObject Container { get; }
    public ISession Session { get; }
    public string EntryIdHint { get; }
    /// <summary>
    /// PlanName, PendingMessage, Exploring and SearchInput are optional and set after construction.
    /// </summary>
    public string PlanName { get; set; }
    public string WebUrl { get { return Container.WebRelativeUrl; } }
    public string ListId { get { return Container.ListId; } }
    public string ListUrl { get { return Container.RootFolderRelativeUrl; } }

    public Message PendingMessage { get; set; }
    public bool Exploring { get; set; }
    public SearchInput SearchInput { get; set; }
  }
}
