/*
 * Shows a connection view, then publishes FetchEntry for a plain Connect, or ConnectSession for a
 * RequestConnect, when the user submits a session. EntryFetched or SessionConnected closes the
 * view and disposes the saga. For a RequestConnect, the connected session is first written back
 * onto the command. EntryUnreachable shows the error and leaves the view open for another attempt.
 */
namespace DalveRo.SPO.App.Connect
{
	using System;
	using Domain;
	using Kit.Extensions;
	using Domain.Connect;
	using Domain.WorkSet;
	using Connect = Domain.Connect.Connect;

	internal sealed class ConnectSaga : Saga
	{
		public ConnectSaga(global::DalveRo.SPO.Common.IServices services, IConnectView view) : base(services)
		{
			fView = view;
			_Subscribe();
		}
		protected override void _Dispose(bool disposing)
		{
			fView?.Purge();
			fView = null;
			Command = null;
			base._Dispose(disposing);
		}
		public void StartWith(Connect cmd)
		{
			Command = cmd;
			// Initialize
			fView.Initialize(null, _Connect);
			// Start
			fView.Display();
		}
		public void StartWith(RequestConnect cmd)
		{
			// Abort if is already Connected
			if (cmd.Session.IsConnected) return;
			// The view gets a new Session filled from the command's. The command's session is
			// replaced only when SessionConnected arrives.
			var session = new Session().CloneFrom(cmd.Session);
			// Put command on command stack
			Command = cmd;
			// Initialize
			fView.Initialize(session, _Connect);
			// Start
			fView.Display();
		}
		private void _Subscribe()
		{
			PubSub
				.Subscribe<EntryFetched>(_Handle)
				.Subscribe<SessionConnected>(_Handle)
				.Subscribe<EntryUnreachable>(_Handle)
				;
		}
		private void _Handle(EntryFetched e)
		{
			fView.Close();
			Dispose();
		}
		private void _Handle(SessionConnected e)
		{
			if (Command is RequestConnect cmd) cmd.Session = e.Session;
			fView.Close();
			Dispose();
		}
		private void _Handle(EntryUnreachable e)
		{
			var msg = e.Message;
			var dot = msg.IndexOf(".");
			// Keeps the text up to and including the first period. "Host not found. Details"
			// becomes "Host not found." A message with no period, or one starting with a period,
			// stays whole.
			msg = dot > 0 ? msg.Substring(0, dot + 1) : msg;
			// Error
			fView.ShowError(msg);
		}
		private void _Connect(Session session)
		{
			var message = L10N.Emplace("Connect_Connecting", session.Url);
			// Busy
			fView.ShowOutputPage(message);
			// Exceptions thrown while publishing are shown in the view instead of propagating.
			try
			{
				if (Command is RequestConnect cmd)
					PubSub.Publish(new ConnectSession(Command, session));
				else
					PubSub.Publish(new FetchEntry(Command, session));
			}
			catch (Exception e)
			{
				// Error
				fView.ShowError(e.Message);
			}
		}
		private static Session _GetTestSession(Connect cmd)
		{
			Session session;
			if (cmd.OriginalSource == "StartViewModel_1")
			{
				session = Session.WingTip;
				session = Session.WingTipFba;
			}
			else
			{
				session = Session.TeamSite1;
				session = Session.TeamSite2;
			}
			return session;
		}
		IConnectView fView;
	}
}
