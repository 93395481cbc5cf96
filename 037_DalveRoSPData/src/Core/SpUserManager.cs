/*
 * Keeps an in-memory list of known users, each an id plus a login name, and marks one of them as
 * the active user along with its connection details. SetActiveUser goes through AddUser, so the
 * active user is always also in the list. A LogoutRequestedEvent from the pub/sub channel clears
 * the active user and connection but leaves the list as it is. FindUserId turns login names into
 * ids, handles the active-user token separately, and returns -1 when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Internal;

namespace DalveRo.SP.Data.Core
{
    internal sealed class SpUserManager : ISpUserManager
    {
        #region Private fields

        private readonly IXLogger fLogger;
        private readonly IPubSub fPubSub;

        /// <summary>
        /// Holds at most one entry per login name, as judged by MatchByName, because AddUser
        /// removes matches before adding; two names may still share an id.
        /// </summary>
        private readonly List<ISpUserInfo> fUsers = new List<ISpUserInfo>();
        private ISpUserInfo fActiveUser;

        #endregion

        #region Constructors

        public SpUserManager(IXLogger logger, IPubSub pubsub)
        {
            fLogger = logger;
            fPubSub = pubsub;

            _SubscribeEvents();
        }

        #endregion

        #region Public properties

        public ConnectionInfo ConnectionInfo { get; private set; }

        #endregion

        #region Public methods

        public bool IsActiveUserId(int id)
        {
            return fActiveUser != null && fActiveUser.MatchById(id);
        }

        public ISpUserInfo AddUser(int id, string loginName)
        {
            // Removing first means a repeat replaces rather than duplicates: adding "bob" twice
            // leaves one entry, with the newest id.
            _RemoveUser(loginName);

            var userInfo = new SpUserInfo(id, loginName);
            fUsers.Add(userInfo);

            return userInfo;
        }

        public void SetActiveUser(int id, string loginName, ConnectionInfo connectionInfo)
        {
            fActiveUser = AddUser(id, loginName);
            ConnectionInfo = connectionInfo;
        }

        public void ResetActiveUser()
        {
            // The user stays in fUsers, so FindUserId still resolves its name after a logout.
            fActiveUser = null;
            ConnectionInfo = null;
        }

        public int FindUserId(string loginName)
        {
            // Active user
            if (loginName.Match(SpCaml.ActiveUserId)) return _ActiveUserId;

            // Other users
            var userInfo = fUsers.FirstOrDefault(u => u.MatchByName(loginName));
            return userInfo != null ? userInfo.Id : -1;
        }

        #endregion

        #region Private methods

        private void _OnLogoutRequested(LogoutRequestedEvent evt)
        {
            ResetActiveUser();
        }

        private int _ActiveUserId
        {
            get { return null != fActiveUser ? fActiveUser.Id : -1; }
        }

        private void _SubscribeEvents()
        {
            fPubSub.Subscribe<LogoutRequestedEvent>(_OnLogoutRequested);
        }

        private void _RemoveUser(string loginName)
        {
            fUsers.RemoveAll(userInfo => userInfo.MatchByName(loginName));
        }

        #endregion
    }
}
