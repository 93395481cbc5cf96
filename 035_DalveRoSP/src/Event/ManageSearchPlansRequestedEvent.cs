using DalveRo.SP.Message;

namespace DalveRo.SP.Event {

  /// <summary>Event raised to request management of search plans.</summary>
  internal sealed class ManageSearchPlansRequestedEvent {

    #region Constructors

    /// <summary>Initializes a new instance of the <see cref="ManageSearchPlansRequestedEvent"/> class.</summary>
    /// <param name="source">The source of the event.</param>
    public ManageSearchPlansRequestedEvent(object source) {
      // Source is fixed at construction; the request and ad hoc flag are set afterwards by the
      // publisher.
      Source = source;
    }

    #endregion Constructors

    #region Properties

    /// <summary>Gets the source of the event.</summary>
    /// <value>The event's source.</value>
    public object Source { get; private set; }

    /// <summary>Gets or sets the manage search plan request.</summary>
    /// <value>The manage search plans request.</value>
    public ManageSearchPlanRequest ManageSearchPlansRequest { get; set; }

    /// <summary>Gets or sets a value indicating whether to request an ad hoc search be performed.</summary>
    /// <value><see langword="true"/> if requesting ad hoc search; otherwise, <see langword="false"/>.</value>
    public bool AdhocSearch { get; set; }

    #endregion Properties
  }
} // End of namespace.
