/*
 * Builds link and URL values from a CMS base path plus a relative path, using the injected encoder
 * for link values and its own IdLinkEncoder when an absolute URL is wanted.
 */
namespace DalveRo.SPO.Domain.Link {
  using System;
  using DalveRo.Kit.Extensions;
  using DalveRo.SPO.Domain.Cms;

  public sealed class LinkConverter : ILinkConverter {
    private readonly ILinkEncoder fEncoder;
    private readonly CmsSite fSite;
    private readonly ILinkEncoder fIdEncoder;
    private readonly ILinkEncoder fRelEncoder;

    public LinkConverter(ILinkEncoder encoder, CmsSite site) {
      fEncoder = encoder;
      fSite = site;
      fIdEncoder = new IdLinkEncoder(); // make absolute url
      fRelEncoder = new RelativePathLinkEncoder(); // make relative url for publish page
    }

    /// <summary>
    /// The base gets a trailing slash before the path is appended, and the joined URL goes to the
    /// configured encoder with no parent URL.
    /// </summary>
    public string ToLinkValue(string cmsBase, string relaPath) {
      var url = cmsBase.EnsureEndSlash() + relaPath;
      return fEncoder.ToLinkValue(url, fSite, null);
    }

    public string ToUrlValue(string cmsBase, string relPath) {
      // When the configured encoder is an ID encoder, the URL form is the same as the link form;
      // otherwise cmsBase is ignored, a valid relative path is URI-escaped and any other path is
      // returned unchanged.
      if (fEncoder is IdLinkEncoder) { return ToLinkValue(cmsBase, relPath); }
      // pubish page: ~/pages/XXX.aspx style
      Uri u;
      return Uri.TryCreate(relPath, UriKind.Relative, out u) ? Uri.EscapeUriString(relPath) : relPath;
    }

    /// <summary>
    /// This always gives the absolute ID form, whichever encoder was injected.
    /// </summary>
    public string ToAbsUrlValue(string cmsBase, string relPath) {
      var url = cmsBase.EnsureEndSlash() + relPath;
      return fIdEncoder.ToLinkValue(url, fSite, null);
    }
  }
}
