namespace DalveRo.SP.Event {
  /// <summary>
  /// Lists the resource ids whose local changes should be dropped.
  /// </summary>
  internal sealed class DiscardDocumentsRequestedEvent {
    public string[] ResourceIds { get; set; } // ResourceIds
  } // class - DiscardDocumentsRequestedEvent


  /// <summary>
  /// Lists the resource ids whose local changes should be saved.
  /// </summary>
  internal sealed class SaveDocumentsRequestedEvent {
    public string[] ResourceIds { get; set; } // ResourceIds
  } // class - SaveDocumentsRequestedEvent
} // namespace - DalveRo.SP.Event
