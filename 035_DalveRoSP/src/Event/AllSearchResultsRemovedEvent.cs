namespace DalveRo.SP.Event {
  /// <summary>
  /// Carries no data; the event type alone signals that every search result is gone.
  /// </summary>
  internal sealed class AllSearchResultsRemovedEvent {} // class - AllSearchResultsRemovedEvent
} // namespace - DalveRo.SP.Event
