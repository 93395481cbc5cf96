/*
 * Login form contract: read-only site name and location, editable login name, password and auth
 * mode, login and error messages, login, retry and close commands, and a view state.
 */
using System.Windows.Input;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Module.Session
{
    internal enum LoginViewState
    {
        /// <summary>
        /// The explicit zero makes LoginReady the value of any LoginViewState field that was never
        /// assigned.
        /// </summary>
        LoginReady = 0,

        LoginProgress,

        LoginFailed
    }

    internal interface ILoginViewModel
    {
        string SiteName { get; }
        string SiteLocation { get; }

        string LoginName { get; set; }
        string Password { get; set; }
        AuthMode  AuthMode { get; set; }

        string LoginMessage { get; }
        string ErrorMessage { get; }

        ICommand LoginCommand { get; }
        ICommand RetryLoginCommand { get; }
        ICommand CloseCommand { get; }
        LoginViewState ViewState { get; }
    }
}
