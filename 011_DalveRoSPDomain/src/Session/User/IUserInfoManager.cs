/*
 * Declares an internal store that finds login data for a site location and records the active
 * connection.
 */
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Session.User
{
    internal interface IUserInfoManager
    {
        LoginDataItem FindActiveLoginData(string siteLocation);

        void RecordActiveConnection(ConnectionInfo connectionInfo);
    }
}
