/*
 * Turns a server-relative URL into an absolute one by joining it to the site's host URL, and
 * escapes the result when it is not a well-formed absolute URI; CanHandle accepts any absolute
 * URI.
 */
namespace DalveRo.SPO.Domain.Link {
  using System;
  using DalveRo.Kit.Extensions;
  using DalveRo.SPO.Domain.Cms;

  public sealed class IdLinkEncoder : ILinkEncoder {
    public string ToLinkValue(string serverRelativeUrl, CmsSite site, string _) {
      if (site == null) { return serverRelativeUrl; }
      var serverName = site.HostUrl;
      var url = serverName.ConcatUrlSegment(serverRelativeUrl);
      if (!Uri.IsWellFormedUriString(url, UriKind.Absolute)) { url = Uri.EscapeUriString(url); }
      return url;
    }

    public bool CanHandle(string linkValue) {
      Uri u;
      return Uri.TryCreate(linkValue, UriKind.Absolute, out u);
    }
  }
}
