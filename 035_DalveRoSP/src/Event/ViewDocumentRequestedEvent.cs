using System.Collections.Generic;

namespace DalveRo.SP.Event {

  /// <summary>Event for viewing a document.</summary>
  internal sealed class ViewDocumentRequestedEvent {
    #region Constructors

    /// <summary>Initializes a new instance of the <see cref="ViewDocumentRequestedEvent"/> class.</summary>
    /// <param name="itemPaths">The item paths.</param>
    public ViewDocumentRequestedEvent(IEnumerable<string> itemPaths) {
      // The sequence is kept as given and enumerated lazily by handlers.
      ItemPaths = itemPaths;
    }

    #endregion Constructors

    #region Properties

    /// <summary>Gets the path(s) of the item to view.</summary>
    /// <value>The item paths.</value>
    public IEnumerable<string> ItemPaths { get; private set; }

    #endregion Properties
  }
} // End of namespace.
