/*
 * Mutable login request carrying site, user, result and connection fields, plus optional callbacks
 * to run before and after the login.
 */
using System;

using DalveRo.Library.Work;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Event
{
    public sealed class LoginRequestedEvent
    {
        public string SiteLocation { get; set; }

        public IUserInfo UserInfo { get; set; }

        public ActionResult ActionResult { get; set; }

        public ConnectionInfo ConnectionInfo { get; set; }

        #region Callback Entries

        /// <summary>
        /// The callbacks are write-only from outside. Callers reach them only through the Invoke
        /// methods, which skip any callback left null.
        /// </summary>
        public Action<ActionResult> PreLoginCallback { private get; set; }

        public Action<ActionResult> PostLoginCallback { private get; set; }

        #region Public Methods

        public void InvokePreLoginCallback(ActionResult actionResult)
        {
            if (PreLoginCallback != null)
                PreLoginCallback(actionResult);
        }

        public void InvokePostLoginCallback(ActionResult actionResult)
        {
            if (PostLoginCallback != null)
                PostLoginCallback(actionResult);
        }

        #endregion

        #endregion
    }
}
