using DalveRo.Library.X;

namespace DalveRo.SP.Message {
  /// <summary>Request to manage search plans.</summary>
  internal sealed class ManageSearchPlanRequest {

    #region Constructors

    /// <summary>Initializes a new instance of the <see cref="ManageSearchPlanRequest"/> class.</summary>
    /// <param name="listId">The list id.</param>
    /// <param name="xIdPath">The x id path.</param>
    public ManageSearchPlanRequest(IXId listId, IXIdPath xIdPath) {
      // ListId is not checked; OriginPath throws if it is null, while TargetPath falls back to an
      // empty string.
      ListId = listId;
      // A null xIdPath throws here; only the anchor ID is kept, not the whole path.
      FolderId = xIdPath.AnchorId;
    }

    #endregion Constructors

    #region Properties

    /// <summary>Gets or sets the new plan id.</summary>
    /// <value>The new plan id.</value>
    public string NewPlanId { get; set; }

    /// <summary>Gets or sets the name of the new plan.</summary>
    /// <value>The name of the new plan.</value>
    public string NewPlanName { get; set; }

    /// <summary>Gets the list id.</summary>
    /// <value>The list id.</value>
    public IXId ListId { get; private set; }

    /// <summary>Gets the folder id.</summary>
    /// <value>The folder id.</value>
    public IXId FolderId { get; private set; }

    /// <summary>Gets the target path.</summary>
    /// <value>The target path.</value>
    public string TargetPath { get { return FolderId != null ? FolderId.Path : string.Empty; } }

    /// <summary>Gets the origin path.</summary>
    /// <value>The origin path.</value>
    public string OriginPath { get { return ListId.Path; } }
    #endregion Properties
  }
} // End of namespace.
