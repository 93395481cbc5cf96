using DalveRo.Library.X;

namespace DalveRo.SP.Event {
  /// <summary>
  /// Names the single search result that was removed.
  /// </summary>
  internal sealed class SearchResultRemovedEvent {
    public SearchResultRemovedEvent(IXId xid) {
      Id = xid;
    } // SearchResultRemovedEvent


    public IXId Id { get; private set; } // Id
  } // class - SearchResultRemovedEvent
} // namespace - DalveRo.SP.Event
