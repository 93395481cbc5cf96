/*
 * Starts a login with site, credentials and auth mode, or cancels one.
 */
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Module.Session
{
    public interface ISessionController
    {
        void Login(string siteLocation, string loginName, string password, AuthMode authMode);

        void CancelLogin();
    }
}
