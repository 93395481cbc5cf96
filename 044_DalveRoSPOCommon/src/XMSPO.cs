/*
 * Shared name constants. NewEntryId is not cached: it evaluates EntryId.Id() again on every read.
 */
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Common {
  public static class XMSPO {
    public const string WorkSet = "workset_";
    public const string EntryId = nameof(EntryId);
    public static string NewEntryId { get { return EntryId.Id(); } }
    public static string Import = nameof(Import);
    public static string CopyHere = nameof(CopyHere);
  }
}
