namespace DalveRo.SP.Event {
  /// <summary>
  /// Carries no data; the event type alone is the request.
  /// </summary>
  internal sealed class CloseDocumentsNotCachedRequestedEvent {} // class - CloseDocumentsNotCachedRequestedEvent
} // namespace - DalveRo.SP.Event
