/*
 * Pairs an absolute path with a base path and the relative path derived from them; equality takes
 * both the absolute path and the relative path into account.
 */
#region Using directives

using System;

using DalveRo.Kit.Extensions;

#endregion

namespace DalveRo.Kit.Transfer
{
  /// <summary>
  /// Represents path-item object that maps transfer data to the source file or folder instance.
  /// </summary>
  public sealed class PathItem : IEquatable<PathItem>
  {
    public PathItem(string absPath, string basePath)
    {
      if (!absPath.HasValue()) throw new ArgumentNullException(nameof(absPath));

      AbsolutePath = absPath;
      BasePath = basePath;
      // With a null base, RelativePath is null and IsAtRoot is false.
      RelativePath = BasePath?.MakeRelativePath(AbsolutePath).EnsureNoEndBackSlash();
    }

    public string AbsolutePath { get; }
    public string BasePath { get; }
    public string RelativePath { get; }
    public bool IsAtRoot => RelativePath?.IsSingleSegment() == true;

    public override bool Equals(object other) => Equals(other as PathItem);
    public override int GetHashCode() => AbsolutePath.GetHashCode();

    public static bool operator ==(PathItem x, PathItem y)
    {
      // Reference checks come first, so comparing with null never reaches Equals.
      if (ReferenceEquals(x, y)) return true;
      if (ReferenceEquals(x, null)) return false;
      if (ReferenceEquals(y, null)) return false;

      return x.Equals(y);
    }

    public static bool operator !=(PathItem x, PathItem y) => !(x == y);

    public bool Equals(PathItem other)
    {
      // This uses the == operator, whose reference checks return before calling Equals again.
      if (other == null)
        return false;

      return AbsolutePath.MatchPath(other.AbsolutePath)
        && RelativePath.MatchPath(other.RelativePath);
    }
  }
}
