using System.Net;
using Microsoft.SharePoint.Client;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.SharePoint
{
    /// <summary>
    /// A context on the session's web, signed in the way the session's platform and credential
    /// say: online, Windows (the current user when no name is given) or forms-based.
    /// </summary>
    internal sealed class Service : IService
    {
        public ClientContext CreateContext(ISession session)
        {
            var ctx = new ClientContext(session.WebUrl);
            switch (session.AuthType)
            {
                case CmsAuth.Online:
                    ctx.Credentials = new SharePointOnlineCredentials(session.UserName, session.SecurePassword);
                    break;

                case CmsAuth.Windows:
                    var user = session.WinUser;
                    ctx.Credentials = user == null
                        ? CredentialCache.DefaultNetworkCredentials
                        : new NetworkCredential(user.Name, session.SecurePassword, user.Domain);
                    break;

                default:
                    ctx.AuthenticationMode = ClientAuthenticationMode.FormsAuthentication;
                    ctx.FormsAuthenticationLoginInfo = new FormsAuthenticationLoginInfo(session.UserName, session.Password);
                    break;
            }
            return ctx;
        }
    }
}
