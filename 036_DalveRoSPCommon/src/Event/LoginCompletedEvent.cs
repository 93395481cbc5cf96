/*
 * Carries the connection info of a finished login, set once in the constructor and stored as
 * given.
 */
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Event
{
    public sealed class LoginCompletedEvent
    {
        #region Constructor

        public LoginCompletedEvent(ConnectionInfo connectionInfo)
        {
            ConnectionInfo = connectionInfo;
        }

        #endregion

        #region Public Properties

        public ConnectionInfo ConnectionInfo { get; private set; }

        #endregion
    }
}
