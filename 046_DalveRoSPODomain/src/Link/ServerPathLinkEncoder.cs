/*
 * Identity encoder: each link value is the server-relative URL unchanged, and it claims any link
 * that starts with a slash.
 */
namespace DalveRo.SPO.Domain.Link {
  using System;
  using DalveRo.Kit.Extensions;
  using DalveRo.SPO.Domain.Cms;

  public sealed class ServerPathLinkEncoder : ILinkEncoder {
    public string ToLinkValue(string serverRelativeUrl, CmsSite site, string _) {
      return serverRelativeUrl;
    }

    public bool CanHandle(string linkValue) {
      return linkValue.StartsWith("/");
    }
  }
}
