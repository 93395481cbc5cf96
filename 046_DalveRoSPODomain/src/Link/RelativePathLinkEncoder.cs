/*
 * Expresses a server-relative URL relative to the parent page's URL by resolving both against a
 * placeholder host and letting Uri work out the relative path.
 */
namespace DalveRo.SPO.Domain.Link {
  using System;
  using DalveRo.Kit.Extensions;
  using DalveRo.SPO.Domain.Cms;

  public sealed class RelativePathLinkEncoder : ILinkEncoder {
    private const string UrlPrefix = @"http://localhost";

    public string ToLinkValue(string serverRelativeUrl, CmsSite site, string parentServerUrl) {
      // make url such as ~/pages/XXX.aspx relative to parent page 
      if (!parentServerUrl.HasValue()) { return serverRelativeUrl; } // not on SP at all
      // A target that matches the parent becomes its last segment, so "/pages/a.aspx" gives
      // "a.aspx"; a URL with no slash, or only a leading one, is returned whole.
      if (serverRelativeUrl.MatchUrl(parentServerUrl)) {            // parent page needs no relative link
        var i = serverRelativeUrl.LastIndexOf("/");
        if (i <= 0) { return serverRelativeUrl; }
        return serverRelativeUrl.Substring(i + 1);
      }
      try {
        var url = new Uri(UrlPrefix + serverRelativeUrl);
        var purl = new Uri(UrlPrefix + parentServerUrl);
        // For example, target "/sites/x/docs/f.pdf" from parent "/sites/x/pages/p.aspx" gives
        // "../docs/f.pdf", unescaped back to plain characters.
        return Uri.UnescapeDataString(purl.MakeRelativeUri(url).ToString());
      }
      catch { }
      // If either URI fails to parse, the unchanged URL is returned.
      return serverRelativeUrl;
    }

    public bool CanHandle(string linkValue) {
      Uri u;
      return Uri.TryCreate(linkValue, UriKind.Relative, out u);
    }
  }
}
