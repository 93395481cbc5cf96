/*
 * Runs a check-in of packages. StartWith gets a connected session and lets the helper preview the
 * packages. It then publishes a check-in API invocation, and either lists the returned errors or
 * starts the check-in: silently, or through the view's dialog. In the dialog path, a CheckinReady
 * message carries the user's choices, and its handler applies them to every package before
 * starting the process. Command, fPackages and fSession are set in StartWith, and the handlers
 * read them afterwards.
 */
namespace DalveRo.SPO.App.Checkin
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Kit;
	using Kit.Extensions;
	using Kit.Models;
	using Domain;
	using Domain.Author;
	using Domain.Checkin;
	using Domain.Connect;
	using Domain.Messages;
	using Domain.Settings;
	using Common;

	internal sealed class CheckinSaga : Saga
	{
		#region Ctor

		public CheckinSaga(IServices services, ISettings settings, ICheckinView view, ICheckin checkin, CheckinHelper helper)
			: base(services)
		{
			fSettings = settings;
			fView = view;
			fCheckin = checkin;
			fHelper = helper;
			fNls = L10N.Create("Checkin");
			// The helper shares the saga's localizer, so its texts come from the same Checkin set.
			fHelper.Nls = fNls;
			// Handlers are live from construction. They use fPackages, which stays null until
			// StartWith assigns it.
			_Subscribe();
		}

		#endregion

		#region Protected methods

		protected override void _Dispose(bool disposing)
		{
			fView?.Purge();
			fCheckin?.Purge();
			fHelper?.Purge();
			base._Dispose(disposing);
		}

		#endregion

		#region Public methods

		public void StartWith(Domain.Checkin.Checkin cmd)
		{
			var session = _RequestSession(cmd.Session, cmd);
			// Without a connected session, nothing is stored and no view is shown.
			if (session == null || !session.IsConnected) return;
			Command = cmd;
			fPackages = cmd.Packages;
			fSession = session;
			// The preview can refuse, which stops the flow before the API is invoked.
			if (!fHelper.PreviewCheckin(fPackages, Command)) return;
			// API Checkin
			var result = _InvokeApi();
			// A null result counts as success, the same as an empty error list.
			if (result == null || result.Errors.IsEmpty())
				// The Silent Checkin or the View of Checkin
				_StartCheckin(cmd);
			else
				// Errors list view
				_StartErrors(result);
		}

		#endregion

		#region Private methods

		void _StartErrors(ApiCheckinResult result)
		{
			// Each error becomes an error-styled progress line. The empty state text gets a
			// callback that closes the view.
			result.Errors.ForEach(err => fView.UpdateProgress(err, TextType.Error));
			// Done
			fView.UpdateState(String.Empty, () => fView.Close());
			// Start
			fView.Display();
		}

		void _StartCheckin(Domain.Checkin.Checkin cmd)
		{
			// The command's nullable flag wins only when it is exactly true. Otherwise the global
			// setting decides.
			if (cmd.SilentCheckinEnabled == true || fSettings.CheckinSilentEnabled)
				_StartSilentCheckin();
			else
				_StartCheckin();
		}

		void _StartSilentCheckin()
		{
			fView.UpdateProgress((string)fNls.StartCheckin, TextType.Default);
			fPackages.ForEach(pkg =>
			{
				// Update the mode from settings, fitted to the package's scheme as for the dialog
				pkg.VersionMode = fHelper.GetVersionMode(new[] { pkg });
			});
			// Checkin
			fCheckin.StartProcess(Command, fPackages, fSession);
			// Start
			fView.Display();
		}

		void _StartCheckin()
		{
			var data = fHelper.CreateViewData(fPackages, () => fView.Close(), Command);
			// Initialize
			fView.Initialize(data);
			// Show the Checkin View
			fView.ShowCheckinPage();
			// Start
			fView.Display();
		}

		void _Subscribe()
		{
			PubSub
				.Subscribe<MessagePosted>(_Handle)
				.Subscribe<CheckinReady>(_Handle)
				.Subscribe<CheckinDone>(_Handle)
				;
		}
		private void _Handle(MessagePosted e)
		{
			fView.UpdateProgress(e.Message, e.Type);
		}

		private void _Handle(CheckinReady e)
		{
			fView.UpdateProgress((string)fNls.StartCheckin, TextType.Default);
			// The same dialog mode, comment and lock choice go to all packages.
			fPackages.ForEach(pkg =>
			{
				// Update the mode from the User's dialog
				pkg.VersionMode = e.VersionMode;
				// Update the comment from the User's dialog
				pkg.Comment = e.Comment;
				// Update the state from the User's dialog
				pkg.RetainLock = e.RetainLock;
			});
			// This part may run synchronously or asynch,
			// Depending on the Integration implementation
			fCheckin.StartProcess(Command, fPackages, fSession);
		}

		private void _Handle(CheckinDone e) => _Handle(e, fView, fNls);

		private ApiCheckinResult _InvokeApi()
		{
			// One edit-file path per package, in package order.
			var files = fPackages.Select(pkg => pkg.EditFilePath).ToArray();
			var args = new ApiCheckin();
			args.FilePaths.ReplaceRange(files);
			var invoke = new InvokeApi(Command, args.Key, args);
			PubSub.Publish(invoke);
			// Result is read right after Publish. If it was not set, or is not an
			// ApiCheckinResult, the cast gives null.
			return invoke.Result as ApiCheckinResult;
		}

		#endregion

		#region Data members

		ISettings fSettings;
		ICheckinView fView;
		ICheckin fCheckin;
		dynamic fNls;
		CheckinHelper fHelper;

		/// <summary>
		/// Both fields are assigned in StartWith and used by the silent path and the CheckinReady
		/// handler.
		/// </summary>
		IEnumerable<CheckinPackage> fPackages;
		ISession fSession;

		#endregion
	}
}
