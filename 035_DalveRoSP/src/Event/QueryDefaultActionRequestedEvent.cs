namespace DalveRo.SP.Event {

  /// <summary>Event raised when an action has requested the default action be queried for the selected item(s).</summary>
  internal class QueryDefaultActionRequestedEvent {

    #region Properties

    /// <summary>Gets or sets a value indicating whether the querying is cancelled.</summary>
    /// <value><see langword="true"/> if cancelled; otherwise, <see langword="false"/>.</value>
    public bool IsCancelled { get; set; }

    /// <summary>Gets or sets a value indicating whether to open the item for edit.</summary>
    /// <value><see langword="true"/> if open for edit; otherwise, <see langword="false"/>.</value>
    public bool OpenForEdit { get; set; }

    #endregion Properties
  }
} // End of namespace.
