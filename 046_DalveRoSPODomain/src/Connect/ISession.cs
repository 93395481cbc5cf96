/*
 * Describes a connection context: the site, web, list and folder it points at, the user and
 * credentials, the authentication kind and derived flags. Only SiteRelativeUrl, WebRelativeUrl,
 * WebId and User can be set. The Create methods derive further sessions from an object, a relative
 * web URL with a type, or a file URL, and the two Match overloads compare against a session or a
 * site.
 */
using DalveRo.Kit;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Scheme;
using System.Security;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Connect
{
    public interface ISession
    {
        string WebUrl { get; }
        string SiteRelativeUrl { get; set; }
        string WebRelativeUrl { get; set; }
        string WebId { get; set; }
        string SiteUrl { get; }
        CmsSite Site { get; }
        string ListId { get; }
        string FolderRelativeUrl { get; }
        CmsType CmsType { get; }
        string UserName { get; }
        string Password { get; }
        WinUser WinUser { get; }
        CmsUser User { get; set; }
        SecureString SecurePassword { get; }
        CmsAuth AuthType { get; }
        bool IsOnline { get; }
        bool IsWindowsAuth { get; }
        bool IsWeb { get; }
        bool IsDocLib { get; }
        bool IsFolder { get; }
        bool IsDocSet { get; }
        bool IsConnected { get; }

        ISession Create(ICmsObject cmsObj);

        ISession CreateFor(string relativeWebUrl, CmsType cmsType);

        ISession CreateForFile(string relativeWebUrl);

        void Update(ISession session, CmsUser user);

        bool Match(ISession session);

        bool Match(CmsSite site);
    }
}
