/*
 * Encodes a server-relative URL as a link under the /SharePoint/ prefix with the site path
 * removed, and recognises such links by that prefix.
 */
namespace DalveRo.SPO.Domain.Link {
  using System;
  using DalveRo.Kit.Extensions;
  using DalveRo.SPO.Domain.Cms;

  public sealed class AbsoluteLinkEncoder : ILinkEncoder {
    private const string Prefix = "/SharePoint/";

    public string ToLinkValue(string serverRelativeUrl, CmsSite site, string _) {
      if (site == null) { return serverRelativeUrl; }
      // Removes only a leading occurrence of the site path.
      var link = serverRelativeUrl.StartsWith(site.SiteRelativeUrl, StringComparison.Ordinal) ? serverRelativeUrl.Substring(site.SiteRelativeUrl.Length) : serverRelativeUrl;
      // For example, site "/sites/a" and URL "/sites/a/docs/x.pdf" leave "/docs/x.pdf" before the
      // prefix is added; the match is case-sensitive, so "/Sites/A" is not removed.
      return Prefix + link.EnsureNoStartSlash();
    }

    public bool CanHandle(string linkValue) {
      return linkValue.StartsWith(Prefix);
    }
  }
}
