#region Using directives

using System;
using DalveRo.Kit.Extensions;

#endregion

namespace DalveRo.Kit.Transfer
{
  /// <summary>
  /// Represents file-item object that maps transfer data to the source file instance.
  /// </summary>
  public sealed class FileItem : IEquatable<FileItem>
  {
    private string fContentPath;

    /// <summary>
    /// Gets or sets file-item id, which is the path for the file-item in file-transfer.
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets absolute file-path in transfer server.
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// Gets or sets content absolute file-path in content server.
    /// </summary>
    public string ContentPath
    {
      get { return fContentPath; }
      // The value is stored after ToLocalFilePath, so the getter can return a different string
      // from the one set.
      set { fContentPath = value.ToLocalFilePath(); }
    }

    /// <summary>
    /// Gets or sets get relative file-path in transfer server.
    /// </summary>
    public string ToRelativePath { get; set; }

    /// <summary>
    /// Gets or sets whether this file-item is located beyond the scope of refrence.
    /// </summary>
    public bool BeyondScope { get; set; }

    /// <summary>
    /// Gets whether this file-item is modified comparing to source file.
    /// </summary>
    public bool IsModified => Path.HasValue() && ContentPath.HasValue() && !Path.MatchPath(ContentPath);

    /// <summary>
    /// Gets whether this file-item points file at root folder.
    /// </summary>
    public bool IsAtRoot => ToRelativePath?.IsSingleSegment() == true;

    #region IEquatable<FileItem> Members

    /// <summary>
    /// Compares file-items.
    /// </summary>
    /// <param name="other">other file-item instance to compare.</param>
    /// <returns>
    /// If equal then True, otherwise returns false.
    /// </returns>
    public bool Equals(FileItem other)
    {
      // Equality uses Id only, the same key FileItemCollection uses to drop duplicates.
      return other != null && Id == other.Id;
    }

    /// <summary>
    /// Compares file-items.
    /// </summary>
    /// <param name="obj">other file-item convertible instance to compare.</param>
    /// <returns>
    /// If equal then True, otherwise returns false.
    /// </returns>
    public override bool Equals(object obj)
    {
      return Equals(obj as FileItem);
    }

    /// <summary>
    /// returns hash code.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      // Id must be set before the item goes into a hashed collection, since a null Id throws here.
      return Id.GetHashCode();
    }

    #endregion
  }
}
