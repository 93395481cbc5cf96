using System.Collections.Generic;

namespace DalveRo.SP.Event {

  /// <summary>Event for require editing a document.</summary>
  internal sealed class EditDocumentRequestedEvent {

    /// <summary>Initializes a new instance of the <see cref="EditDocumentRequestedEvent"/> class.</summary>
    /// <param name="itemPath">The item's path.</param>
    public EditDocumentRequestedEvent(string itemPath) {
      // The single-path form wraps the path into a one-element array, so handlers always get a
      // sequence.
      ItemPaths = new[] { itemPath };
    }

    /// <summary>Initializes a new instance of the <see cref="EditDocumentRequestedEvent"/> class.</summary>
    /// <param name="itemPaths">The item paths.</param>
    public EditDocumentRequestedEvent(IEnumerable<string> itemPaths) {
      // The sequence is kept as given, not copied.
      ItemPaths = itemPaths;
    }

    /// <summary>Gets the path(s) of the item to edit.</summary>
    /// <value>The item paths.</value>
    public IEnumerable<string> ItemPaths { get; private set; }
  }
} // End of namespace.
