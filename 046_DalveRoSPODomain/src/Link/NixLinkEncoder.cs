/*
 * Makes a link relative to the site by removing the site path from a server-relative URL; a root
 * site keeps the URL whole, and a URL outside the site gives an empty string.
 */
namespace DalveRo.SPO.Domain.Link {
  using DalveRo.Kit.Extensions;
  using DalveRo.SPO.Domain.Cms;

  public sealed class NixLinkEncoder : ILinkEncoder {
    public string ToLinkValue(string serverRelativeUrl, CmsSite site, string _) {
      if (site == null) { return serverRelativeUrl; }
      if (site.SiteRelativeUrl == "/") { return serverRelativeUrl; }
      if (serverRelativeUrl.HasUrlPrefix(site.SiteRelativeUrl)) { return serverRelativeUrl.RemovePrefixInvariant(site.SiteRelativeUrl); }
      return string.Empty;
    }

    public bool CanHandle(string linkValue) {
      return linkValue.StartsWith("/");
    }
  }
}
