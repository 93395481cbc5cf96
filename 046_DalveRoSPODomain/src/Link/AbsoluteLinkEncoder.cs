namespace DalveRo.SPO.Domain.Link {
  using System;
  using DalveRo.Kit.Extensions;
  using DalveRo.SPO.Domain.Cms;

  /// <summary>
  /// Writes links as /SharePoint/ plus the path below the site.
  /// </summary>
  public sealed class AbsoluteLinkEncoder : ILinkEncoder {
    private const string Prefix = "/SharePoint/";

    public string ToLinkValue(string serverRelativeUrl, CmsSite site, string _) {
      if (site == null) { return serverRelativeUrl; }
      // Removes every occurrence of the site path, not just a leading one.
      var link = serverRelativeUrl.Replace(site.SiteRelativeUrl, "");
      return Prefix + link.EnsureNoStartSlash();
    }

    public bool CanHandle(string linkValue) {
      return linkValue.StartsWith(Prefix);
    }
  }
}
