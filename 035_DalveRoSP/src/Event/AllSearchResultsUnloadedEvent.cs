namespace DalveRo.SP.Event {
  /// <summary>Event raised when all search results are removed.</summary>
  internal sealed class AllSearchResultsUnloadedEvent { }
}
