/*
 * Declares the public session contract: the active connection, per-site login checks and user
 * lookup, login, and turning relative URLs into absolute ones.
 */
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Session
{
    public interface ISessionManager
    {
        ConnectionInfo ActiveConnection { get; }

        bool IsLoginRequired(string siteLocation);

        IUserInfo FindActiveUserInfo(string siteLocation);

        void Login(ILoginRequest loginRequest);

        string ToAbsoluteUrl(string relativeUrl);
    }
}
