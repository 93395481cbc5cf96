#region Using directives

using System.Collections.Generic;

#endregion

namespace DalveRo.Kit.Transfer
{
  /// <summary>
  /// Holds resulting run-time data in memory.
  /// </summary>
  public sealed class TransferData
  {
    #region Properties

    /// <summary>
    /// Gets or sets collection of path items.
    /// </summary>
    public IEnumerable<PathItem> FolderItems { get; set; }

    /// <summary>
    /// Gets or sets collection of file items.
    /// </summary>
    public IEnumerable<FileItem> FileItems { get; set; }

    /// <summary>
    /// Gets or sets collection of import errors.
    /// </summary>
    public IEnumerable<Error> Errors { get; set; }

    #endregion
  }
}
