/*
 * Drives the login dialog through three view states: ready, in progress and failed. It is built
 * from the login request event, prefilling site, name, password and auth mode, then asks the
 * session controller to log in and listens for failure and completion events over pub-sub. On
 * completion it puts the connection info into the request event and the server version into the
 * config, then closes; on failure it shows the first message. The login command is enabled only
 * when name and password are both non-empty, and their setters re-raise that check.
 */
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.Session
{
	internal sealed class LoginViewModel : ViewModelBase, ILoginViewModel
	{
		private readonly ISessionController fSessionController;
		private readonly ISpConfig fConfig;
		/// <summary>
		/// The event that opened this dialog; completion writes the connection into it, which is
		/// how the requester gets the result.
		/// </summary>
		private readonly LoginRequestedEvent fSourceEvent;
		private string fLoginName;
		private string fPassword;
		private AuthMode fAuthMode;
		private string fErrorMessage;
		private LoginViewState fViewState;

		public LoginViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ISessionController sessionController, ISpConfig spConfig, LoginRequestedEvent evt) : base(xspProvider, prismProvider)
		{
			fSessionController = sessionController;
			fConfig = spConfig;
			fSourceEvent = evt;

			_InitializeLoginInfo(evt);
			_InitializeCommands();
			_SubscribeEvents();
		}

		/// <summary>
		/// Takes the last path segment of SiteLocation, falling back to the host: a path of
		/// /sites/team gives "team", while "/" or a trailing slash leaves an empty segment, so the
		/// host name is used. SiteLocation must be an absolute URI or the Uri constructor throws.
		/// </summary>
		public string SiteName
		{
			get
			{
				var uri = new System.Uri(SiteLocation);
				var siteName = uri.LocalPath;
				var index = siteName.LastIndexOf("/", System.StringComparison.CurrentCulture);

				if (index >= 0)
				{
					siteName = siteName.Substring(index + 1);
				}

				if (string.IsNullOrWhiteSpace(siteName))
				{
					siteName = uri.Host;
				}

				return siteName;
			}
		}

		public string SiteLocation { get; private set; }

		public string LoginName
		{
			get { return fLoginName; }
			set
			{
				// Only a real change re-evaluates whether login is allowed.
				if (SetValue(ref fLoginName, value, () => LoginName))
				{
					_UpdateCommandsState();
				}
			}
		}

		public string Password
		{
			get { return fPassword; }
			set
			{
				if (SetValue(ref fPassword, value, () => Password))
				{
					_UpdateCommandsState();
				}
			}
		}

		public AuthMode AuthMode
		{
			get { return fAuthMode; }
			set { SetValue(ref fAuthMode, value, () => AuthMode); }
		}

		public string LoginMessage
		{
			get { return L10NService.Emplace(NlsKey.SessionViewLoginMessage, SiteName); }
		}

		public string ErrorMessage
		{
			get { return fErrorMessage; }
			set { SetValue(ref fErrorMessage, value, () => ErrorMessage); }
		}

		public ICommand LoginCommand { get; private set; }

		public ICommand CancelCommand { get; private set; }

		public ICommand RetryLoginCommand { get; private set; }

		public ICommand CloseCommand { get; private set; }

		public LoginViewState ViewState
		{
			get { return fViewState; }
			set { SetValue(ref fViewState, value, () => ViewState); }
		}

		public override bool StartClosing()
		{
			base.ShutDown();

			return base.StartClosing();
		}

		private void _OnLoginFailed(LoginFailedEvent evt)
		{
			// Only the first message is shown; with no messages the error becomes null.
			ErrorMessage = evt.Messages.FirstOrDefault();
			ViewState = LoginViewState.LoginFailed;
		}

		private void _OnLoginCompleted(LoginCompletedEvent evt)
		{
			var connectionInfo = evt.ConnectionInfo;

			fSourceEvent.ConnectionInfo = connectionInfo;
			fConfig.ServerVersion = connectionInfo.ServerVersion;
			_NotifyClose();
		}

		private void _Login()
		{
			fSessionController.Login(SiteLocation, fLoginName, fPassword, fAuthMode);
			ViewState = LoginViewState.LoginProgress;
		}

		public bool _CanLogin()
		{
			return !string.IsNullOrEmpty(fLoginName) && !string.IsNullOrEmpty(fPassword);
		}

		/// <summary>
		/// Stops the pending work in the controller and returns to the ready page, so the user can
		/// edit and try again.
		/// </summary>
		private void _CancelLogin()
		{
			fSessionController.CancelLogin();
			ViewState = LoginViewState.LoginReady;
		}

		private void _RetryLogin()
		{
			ViewState = LoginViewState.LoginReady;
		}

		/// <summary>
		/// Closing the window cancels pending login work but leaves the view state as it is.
		/// </summary>
		private void _Close()
		{
			fSessionController.CancelLogin();
		}

		private void _InitializeLoginInfo(LoginRequestedEvent evt)
		{
			SiteLocation = evt.SiteLocation;
			// Password starts empty rather than null when no user info exists. These setters run
			// before _InitializeCommands, which is why _UpdateCommandsState checks LoginCommand
			// for null.
			Password = string.Empty;
			if (evt.UserInfo != null)
			{
				LoginName = evt.UserInfo.LoginName;
				Password = evt.UserInfo.Password;
				AuthMode = evt.UserInfo.AuthMode;
			}
			ViewState = LoginViewState.LoginReady;
		}

		private void _InitializeCommands()
		{
			LoginCommand = new DelegateCommand(_Login, _CanLogin);
			CancelCommand = new DelegateCommand(_CancelLogin);
			RetryLoginCommand = new DelegateCommand(_RetryLogin);
			CloseCommand = new DelegateCommand(_Close);
		}

		private void _SubscribeEvents()
		{
			_PubSub.Subscribe<LoginFailedEvent>(_OnLoginFailed);
			_PubSub.Subscribe<LoginCompletedEvent>(_OnLoginCompleted);
		}

		private void _UpdateCommandsState()
		{
			if (LoginCommand != null)
			{
				((DelegateCommand)LoginCommand).RaiseCanExecuteChanged();
			}
		}
	}
}
