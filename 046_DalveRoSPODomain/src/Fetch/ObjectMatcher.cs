/*
 * Four sealed FetchObject subclasses, each passing its source string and FetchArgs unchanged to
 * the base constructor; only FetchFile adds a member.
 */
using System.Reflection.Emit;
using DalveRo.Log;

namespace DalveRo.SPO.Domain.Fetch
{
  public sealed class FetchWeb:FetchObject
  {
    public FetchWeb (string src, FetchArgs args )
      : base(src, args)
    {
    }
  }

  public sealed class FetchDocumentLibrary: FetchObject
  {
    public FetchDocumentLibrary(string src, FetchArgs args) : base(src, args)
    {
    }
  }

  public sealed class FetchFolder : FetchObject
  {
    public FetchFolder(string src, FetchArgs args) : base(src, args)
    {
    }
  }

  public sealed class FetchFile : FetchObject
  {
    public FetchFile(string src, FetchArgs args) : base(src, args)
    {
    }
    /// <summary>
    /// Reads ObjectId.ChronicleId from the inherited ObjectId on each access.
    /// </summary>
    public string ChronicleId { get { return ObjectId.ChronicleId; } }

  }
}
