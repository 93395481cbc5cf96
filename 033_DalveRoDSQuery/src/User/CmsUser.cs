/*
 * Builds a user from four ICmsData fields and derives the default cabinet from the first segment
 * of the default folder path.
 */
using System;
using System.Linq;

using DalveRo.DS.Common.Cms;

using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.User

{
  internal sealed class CmsUser : ICmsUser
  {
    public CmsUser(ICmsData data)
    {
      Name = data.Get("user_name");
      OSName = data.Get("user_os_name");
      LoginName = data.Get("user_login_name");
      DefaultFolder = data.Get("default_folder");
      _Initialize();
    }

    //
    // ICmsUser
    //

    public string Name
    {
      get;
      private set;
    }

    public string OSName
    {
      get;
      private set;
    }

    public string LoginName
    {
      get;
      private set;
    }

    public string DefaultCabinet
    {
      get;
      private set;
    }

    public string DefaultFolder
    {
      get;
      private set;
    }

    /// <summary>
    /// A null or empty name never matches. Otherwise the name must equal the user name, OS name or
    /// login name exactly.
    /// </summary>
    public bool Match(string name)
    {
      if (!name.HasValue())
      {
        return false;
      }
      return Name == name || OSName == name || LoginName == name;
    }

    //
    // Private methods
    //

    private void _Initialize()
    {
      char[] sep = { '/' };
      // For "/Home/reports" the segments are Home and reports, so the cabinet is Home; an empty
      // path or "/" gives an empty string. default_folder must not be null, since Split is called
      // on it.
      string[] segments = DefaultFolder.Split(sep, StringSplitOptions.RemoveEmptyEntries);
      DefaultCabinet = segments.FirstOrDefault() ?? string.Empty;
    }
  }
}
