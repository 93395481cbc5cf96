/*
 * Document-status query that names its documents either by partial ids or by a partial folder id,
 * with the other member left empty. ContainUnsavedChanges stays writable for the answer.
 */
namespace DalveRo.SP.Event {
  internal sealed class QueryDocumentsStatusRequestedEvent {
    public QueryDocumentsStatusRequestedEvent(string[] partialIds) {
      PartialIds = partialIds;
      PartialFolderId = string.Empty;
    } // QueryDocumentsStatusRequestedEvent

    public QueryDocumentsStatusRequestedEvent(string partialFolderId) {
      // An empty array rather than null, so PartialIds is never null from this constructor.
      PartialIds = new string[0];
      PartialFolderId = partialFolderId;
    } // QueryDocumentsStatusRequestedEvent


    public string[] PartialIds { get; private set; } // PartialIds
    public string PartialFolderId { get; private set; } // PartialFolderId
    public bool ContainUnsavedChanges { get; set; } // ContainUnsavedChanges
  } // class - QueryDocumentsStatusRequestedEvent
} // namespace - DalveRo.SP.Event
