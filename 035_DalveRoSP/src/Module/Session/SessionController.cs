/*
 * Handles login requests published on pub-sub: it asks the session manager whether the site needs
 * a login, then starts a login with credentials carried by the event, shows the modal login
 * dialog, or skips. Each login cancels the current unit of work before starting a new work package
 * for the request; CancelLogin and a LoginExecutedEvent cancel it too. The login dialog's view
 * model calls Login and CancelLogin back on this controller.
 */
using System.Windows;
using DalveRo.Library.Extension;
using DalveRo.Library.Work;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Session;
using DalveRo.SP.Message;
using DalveRo.SP.View;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.Session
{
	internal sealed class SessionController : ModuleControllerBase, ISessionController
	{
		private readonly ISessionManager fSessionManager;
		private readonly IUnitOfWork fUnitOfWork;

		public SessionController(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ISessionManager sessionManager, IUnitOfWork unitOfWork) : base(xspProvider, prismProvider)
		{
			fSessionManager = sessionManager;
			fUnitOfWork = unitOfWork;

			_SubscribeEvents();
		}

		public void Login(string siteLocation, string loginName, string password, AuthMode authMode)
		{
			_ResetWork();

			var request = _CreateLoginRequest(siteLocation, loginName, password, authMode);

			fSessionManager.Login(request);
		}

		public void CancelLogin()
		{
			_ResetWork();
		}

		private void _OnLoginRequested(LoginRequestedEvent evt)
		{
			// Credentials in the event take priority; without them the dialog is shown, and a site
			// needing no login is skipped.
			if (_IsLoginRequired(evt.SiteLocation) && evt.UserInfo != null)
			{
				_LoginWithUserInfo(evt);
			}
			else if (_IsLoginRequired(evt.SiteLocation))
			{
				_Login(evt);
			}
			else
			{
				_SkipLogin(evt);	
			}
		}

		private void _OnLoginExecuted(LoginExecutedEvent evt)
		{
			_ResetWork();
		}

		private void _SubscribeEvents()
		{
			_PubSub.Subscribe<LoginRequestedEvent>(_OnLoginRequested);
			_PubSub.Subscribe<LoginExecutedEvent>(_OnLoginExecuted);
		}

		private bool _IsLoginRequired(string siteLocation)
		{
			return fSessionManager.IsLoginRequired(siteLocation);
		}
		
		private void _Login(LoginRequestedEvent evt)
		{
			// The pre-login callback reports Ignored before the dialog, and any active user info
			// found prefills it.
			evt.InvokePreLoginCallback(ActionResult.Ignored);
			evt.UserInfo = fSessionManager.FindActiveUserInfo(evt.SiteLocation);
			_ShowLoginView(evt);
			// The outcome is judged by asking again after the dialog: login still required means
			// Cancelled, otherwise Completed.
			evt.ActionResult = _IsLoginRequired(evt.SiteLocation) ? ActionResult.Cancelled : ActionResult.Completed;
			evt.InvokePostLoginCallback(evt.ActionResult);
		}

		/// <summary>
		/// The editor handed in the credentials (the connector's Login): they are used as they
		/// are, without the dialog. The login runs on; its result comes with the login events.
		/// </summary>
		private void _LoginWithUserInfo(LoginRequestedEvent evt)
		{
			Login(evt.SiteLocation, evt.UserInfo.LoginName, evt.UserInfo.Password, evt.UserInfo.AuthMode);
			evt.ActionResult = ActionResult.Started;
		}

		/// <summary>
		/// Only the pre-login callback runs, with Skipped; no post-login callback follows.
		/// </summary>
		private static void _SkipLogin(LoginRequestedEvent evt)
		{
			evt.ActionResult = ActionResult.Skipped;
			evt.InvokePreLoginCallback(evt.ActionResult);
		}

		private void _ShowLoginView(LoginRequestedEvent evt)
		{
			// "evt" matches the name of LoginViewModel's constructor parameter that receives the
			// event.
			var view = _ViewService.CreateView<LoginView, ILoginViewModel, LoginRequestedEvent>("evt", evt);

			_ViewService.ShowDialog(view, ViewUtils.DisposeWindow);
		}

		private void _ResetWork()
		{
			fUnitOfWork.Cancel();
		}

		/// <summary>
		/// The host location is derived from the site location. Wcm gives CredentialInfo, Form
		/// gives FormAuthInfo, and any other mode leaves UserInfo unset. The work package starts
		/// here, so Login resets the previous work first.
		/// </summary>
		public ILoginRequest _CreateLoginRequest(string siteLocation, string loginName, string password, AuthMode authMode)
		{
			var connectionInfo = new ConnectionInfo
			{
				SiteLocation = siteLocation,
				HostLocation = siteLocation.ToHostLocation()
			};

			switch (authMode)
			{
				case AuthMode.Wcm:
					connectionInfo.UserInfo = new CredentialInfo(loginName, password);
					break;
				case AuthMode.Form:
					connectionInfo.UserInfo = new FormAuthInfo(loginName, password);
					break;
			}

			var request = new LoginRequest
			{
				ConnectionInfo = connectionInfo,
				WorkPackage = fUnitOfWork.Start()
			};

			return request;
		}
	}
}
