/*
 * Keeps a shared current user and a counter: each read of Sid returns the next number, starting at
 * 1.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query
{
  internal static class DfSession
  {
    public static ICmsUser User
    {
      get;
      set;
    }

    public static long Sid
    {
      get { return ++SID; }
    }

    private static long SID;
  }
}
