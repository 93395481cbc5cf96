using System.Collections.Generic;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Display.Base {

  /// <summary>Base type for actions initiated as a result of a requested action in the UI.</summary>
  internal class ActionRequestedEventBase: IProgressAware {

    /// <summary>Initializes a new instance of the <see cref="ActionRequestedEventBase"/> class.</summary>
    protected ActionRequestedEventBase() { }

    /// <summary>Gets or sets the progress monitor to use/.</summary>
    /// <value>The progress monitor.</value>
    public IProgressMonitor ProgressMonitor { get; set; }

    /// <summary>Gets a value which indicates whether the action is a single one.</summary>
    /// <value><see langword="true"/> if target is single; otherwise, <see langword="false"/>.</value>
    public bool SingleTarget { get; protected set; }

    /// <summary>Gets or sets the action key to apply; see <see cref="CommandActionKeys"/>.</summary>
    /// <value>The action key.</value>
    public int ActionKey { get; set; }

    /// <summary>Sets a comment relating to the action commenced.</summary>
    /// <value>The comment.</value>
    public string Comment { private get; set; }

    /// <summary>Sets the version data to apply.</summary>
    /// <value>The version data.</value>
    public VersionData VersionData { private get; set; }

    /// <summary>Gets or sets the mode to apply.</summary>
    /// <value>The version mode.</value>
    public VersionMode VersionMode { get; set; }

    /// <summary>Gets the version data to apply.</summary>
    /// <value>The version information.</value>
    public VersionInfo VersionInfo {
      // With no version data, Default is returned instead of null.
      get { return VersionData != null ? VersionData.VersionInfo : VersionInfo.Default; }
    }

    /// <summary>Gets or sets a value indicating whether to continue holding the lock.</summary>
    /// <value><see langword="true"/> if requesting to retain lock; otherwise, <see langword="false"/>.</value>
    public bool RetainLockRequested { get; set; }

    /// <summary>Gets or sets the path of the item to apply action from.</summary>
    /// <value>The from location.</value>
    public string FromLocation { get; set; }

    /// <summary>Gets or sets the path of the item to apply action to.</summary>
    /// <value>The to location.</value>
    public string ToLocation { get; set; }

    /// <summary>Gets or sets the new name to apply.</summary>
    /// <value>The name of the new.</value>
    public string NewName { get; set; }

    /// <summary>Gets or sets the revised name to apply.</summary>
    /// <value>The name of the modified.</value>
    public string ModifiedName { get; set; }

    /// <summary>Gets or sets a value indicating whether the new name is a duplicate of an existing item's name.</summary>
    /// <value><see langword="true"/> if name is duplicate; otherwise, <see langword="false"/>.</value>
    public bool DuplicateName { get; set; }

    /// <summary>Gets or sets the warning message to display.</summary>
    /// <value>The warning message.</value>
    public string WarningMessage { get; set; }

    /// <summary>Gets a value indicating whether this instance has a warning to display.</summary>
    /// <value><see langword="true"/> if this instance has warning; otherwise, <see langword="false"/>.</value>
    public bool HasWarning { get { return !string.IsNullOrEmpty(WarningMessage); } }

    /// <summary>Gets or sets the source of the action.</summary>
    /// <value>The source object.</value>
    public object Source { get; set; }

    /// <summary>Gets or sets the local items associated with the command issued..</summary>
    /// <value>The local item full paths.</value>
    public IEnumerable<string> LocalItems { get; set; }

    /// <summary>Gets or sets the key value pairs associated with the command issued.</summary>
    /// <value>The key value pairs.</value>
    public IEnumerable<KeyValuePair<string, object>> KeyValues { get; set; }

    /// <summary>Gets the spaction information associated with the command issued.</summary>
    /// <value>The action information.</value>
    public SpActionInfo ActionInfo {
      // Every read makes a new snapshot; later changes to this event don't reach SpActionInfo
      // objects already built.
      get {
        return new SpActionInfo {
          Comment = Comment ?? string.Empty,
          VersionMode = VersionMode,
          RetainLockRequested = RetainLockRequested,
          FromLocation = FromLocation,
          ToLocation = ToLocation,
          NewName = NewName,
          ModifiedName = ModifiedName,
          LocalItems = LocalItems,
          KeyValues = KeyValues,
          Source = Source
        };
      }
    }
  }
} // End of namespace.
