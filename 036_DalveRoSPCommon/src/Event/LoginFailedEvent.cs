/*
 * Carries a failed login's error as an array of message strings.
 */
using System;

using DalveRo.Library.Extension;

namespace DalveRo.SP.Common.Event
{
    public sealed class LoginFailedEvent
    {
        #region Constructor

        public LoginFailedEvent(Exception ex)
        {
            // A null exception throws ArgumentNullException, so Messages is always built from a
            // real exception.
            if (ex == null)
                throw new ArgumentNullException("ex");

            Messages = ex.ToMessages();
        }

        #endregion

        #region Public Properties

        public string[] Messages { get; private set; }

        #endregion
    }
}
