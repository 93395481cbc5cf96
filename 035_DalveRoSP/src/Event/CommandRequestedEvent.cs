using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.X;
using DalveRo.SP.Display.Base;
using DalveRo.SP.UserData;

namespace DalveRo.SP.Event {

  /// <summary>Event raised while processing of commands.</summary>
  internal sealed class CommandRequestedEvent: ActionRequestedEventBase {

    #region Constructors

    /// <summary>Initializes a new instance of the <see cref="CommandRequestedEvent"/> class.</summary>
    public CommandRequestedEvent() { }

    #endregion Constructors

    #region Properties

    /// <summary>Gets the ID path from list id to folder id.</summary>
    /// <value>The id path.</value>
    public IXIdPath IdPath { get { return fIdPaths.FirstOrDefault(); } }

    /// <summary>Gets or sets the list ID path(s) from list id to folder id.</summary>
    /// <value>The list id path.</value>
    public IEnumerable<IXIdPath> IdPaths {
      get { return fIdPaths; }
      set {
        fIdPaths = value;
        // SingleTarget is true only for exactly one path; null or empty leaves it false. Count
        // enumerates the whole sequence on every set.
        SingleTarget = fIdPaths != null && fIdPaths.Count() == 1;
      }
    }

    #endregion Properties

    #region Methods

    /// <summary>Gets or sets a value that indicates the parent folder to use in some cases.</summary>
    /// <value>The parent ID path.</value>
    public IXIdPath ParentIdPath { get; set; }

    /// <summary>Gets the name of the item to act upon.</summary>
    /// <remarks>This is just a helper so the command handling code doesn't need to be slowed by having to refer to list IDs that
    /// aren't applicable.</remarks>
    /// <value>The name.</value>
    public string Name {
      // Empty when there are no ID paths, so callers need no null check.
      get { return IdPath != null ? IdPath.AnchorId.Name : string.Empty; }
    }

    /// <summary>Gets or sets the user data to apply.</summary>
    /// <value>The user data.</value>
    public ISpUserData UserData { get; set; }

    #endregion Methods

    #region Constructs
    /// <summary>
    /// Starts as an empty array so IdPath returns null and not an exception before IdPaths is set;
    /// setting null makes IdPath throw.
    /// </summary>
    private IEnumerable<IXIdPath> fIdPaths = new IXIdPath[0];

    #endregion Constructs
  }
} // End of namespace.
