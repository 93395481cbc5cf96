using DalveRo.Library.X;

namespace DalveRo.SP.Event {

  /// <summary>Event raised when a specific search result is removed.</summary>
  internal sealed class SearchResultUnloadedEvent {

    #region Constructors

    /// <summary>Initializes a new instance of the <see cref="SearchResultUnloadedEvent"/> class.</summary>
    /// <param name="xid">The ID.</param>
    public SearchResultUnloadedEvent(IXId xid) {
      // The ID is kept as given; a null ID is not rejected.
      Id = xid;
    }

    #endregion Constructors

    #region Properties

    /// <summary>Gets the ID of the search result unloaded.</summary>
    /// <value>The X ID</value>
    public IXId Id { get; private set; }

    #endregion Properties
  }
} // End of namespace.
