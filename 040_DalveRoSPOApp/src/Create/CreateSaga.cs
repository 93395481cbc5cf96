/*
 * Runs the create-folder and create-file dialogs as a message-driven saga. A StartWith overload
 * checks that the session is connected, binds the matching view and the saved input for the site,
 * and publishes FetchContentTypes. The handlers subscribed in the constructor react to the
 * replies. For files, the content types lead to a FetchTemplates request, and its result fills and
 * shows the create page. A valid submitted package goes to fCreate.StartProcess. CreationDone then
 * refreshes child objects, may queue an edit, stores the input and requests a selection. The
 * shared handlers use fView to tell which flow they serve.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Service;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Template;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.Create
{
	internal sealed class CreateSaga : Saga
	{
		private IShellService fShell;
		private ICreateFolderView fFolderView;
		private ICreateFileView fFileView;
		private ISagaView fView;
		private ICreate fCreate;
		/// <summary>
		/// Localized strings for the "Create" area, looked up by member name at run time.
		/// </summary>
		private dynamic fNls;
		private CmsSite fSite;
		private bool fEditAfterCreate;
		private CreateInput fCreateInput;
		private CreateFolderInput fCreateFolderInput;
		private CreateFileInput fCreateFileInput;
		/// <summary>
		/// Makes only the first RootWebEntryLoaded dispatch the entry to the file view; later ones
		/// just switch to the templates page.
		/// </summary>
		private bool fRootWebEntryLoaded;

		public CreateSaga(IServices services, IShellService shell, ICreateFolderView folderView,
			ICreateFileView fileView, ICreate create) : base(services)
		{
			fShell = shell;
			fFolderView = folderView;
			fFileView = fileView;
			fCreate = create;
			fNls = L10N.Create("Create");
			_Subscribe();
		}
		protected override void _Dispose(bool disposing)
		{
			// fView stays null if no StartWith call got a connected session, hence the
			// null-conditional calls.
			fView?.Purge();
			fCreate?.Purge();
			base._Dispose(disposing);
		}

		public void StartWith(CreateFolder cmd)
		{
			var session = _RequestSession(cmd.Session, cmd);
			// If the session is null or not connected, no state is set and no view is displayed.
			if (session?.IsConnected ?? false)
			{
				Command = cmd;
				fView = fFolderView;
				fSite = session.Site;
				fCreateInput = cmd.CreateInput;
				// Only the folder input is looked up here; _UpdateUserData checks this field
				// before the file input.
				fCreateFolderInput = fCreateInput.FindFolderInput(fSite);
				var pkg = cmd.Package;
				fFolderView.Initialize(package =>
				{
					_CreateFolder(package, session);
				}, _Close, pkg, fCreateFolderInput);
				// The progress text stays until ContentTypesFetched arrives in reply to the
				// message published next.
				fView.UpdateProgress((string)fNls.FetchContentTypes, TextType.Normal);
				PubSub.Publish(new FetchContentTypes(cmd, pkg.Object, pkg.FolderType, session));
				fView.Display();
			}
		}
		public void StartWith(CreateFile cmd)
		{
			var session = _RequestSession(cmd.Session, cmd);
			if (session?.IsConnected ?? false)
			{
				Command = cmd;
				fView = fFileView;
				fSite = session.Site;
				fCreateInput = cmd.CreateInput;
				fCreateFileInput = fCreateInput.FindFileInput(fSite);
				var pkg = cmd.Package;
				fFileView.InitializeCreatePage((package, recents) =>
				{
					_CreateFile(package, recents, session);
				}, () =>
				{
					// Called from the create page to open the templates page; it first loads the
					// root web entry of the package's work set.
					_Setup(pkg.WorkSetId, session);
				}, _Close, pkg, fCreateFileInput);
				// Finishing on the templates page returns to the create page.
				fFileView.InitializeTemplatesPage(_DoneSetup);
				fView.UpdateProgress((string)fNls.FetchContentTypes, TextType.Normal);
				PubSub.Publish(new FetchContentTypes(cmd, pkg.Object, CmsType.File, session));
				fView.Display();
			}
		}

		private void _CreateFolder(CreateFolderPackage pkg, ISession session)
		{
			// Invalid packages are ignored and the dialog stays open.
			if (!pkg.IsValid) return;
			fCreate.StartProcess(Command, pkg, session);
		}
		private void _CreateFile(CreateFilePackage pkg, IEnumerable<ITemplate> recents, ISession session)
		{
			if (!pkg.IsValid) return;
			_Prepare(pkg, recents);
			fCreate.StartProcess(Command, pkg, session);
		}
		private void _Prepare(CreateFilePackage pkg, IEnumerable<ITemplate> recents)
		{
			// Once fShell is null, any later TemplatesUpdated, such as one following the
			// SaveTemplates below, neither refreshes the view nor shows a notification.
			fShell = null;
			PubSub.Publish(new SaveTemplates(Command, fSite) { RecentTemplates = recents });
			pkg.HasRequiredFields = pkg.ContentType.HasRequiredFields;
			fEditAfterCreate = pkg.EditAfterCreate;
			pkg.Site = fSite;
			// Runs last so the name gets the extension of the template chosen in the package.
			_EnsureFileExtension(pkg);
		}
		private void _Setup(string worksetId, ISession session)
		{
			fView.UpdateProgress((string)fNls.LoadRepository, TextType.Normal);
			PubSub.Publish(new FetchRootWebEntry(Id, worksetId, session));
		}
		private void _DoneSetup()
		{
			fFileView.ShowCreatePage();
		}
		private void _Close()
		{
			fView.Close();
		}

		private void _Subscribe()
		{
			PubSub.Subscribe<ContentTypesFetched>(_Handle)
				.Subscribe<TemplatesFetched>(_Handle)
				.Subscribe<TemplatesUpdated>(_Handle)
				.Subscribe<RootWebEntryLoaded>(_Handle)
				.Subscribe<MessagePosted>(_Handle)
				.Subscribe<CreationDone>(_Handle);
		}
		private void _Handle(ContentTypesFetched e)
		{
			// Reference equality with the folder view tells which StartWith ran; the folder flow
			// ends here without fetching templates.
			if (fView == fFolderView)
			{
				fFolderView.ShowCreatePage(e.ContentTypes);
				return;
			}
			fFileView.InitializeCreatePage(e.ContentTypes);
			fView.UpdateProgress((string)fNls.FetchTemplates, TextType.Normal);
			PubSub.Publish(new FetchTemplates(Command, fSite));
		}
		private void _Handle(TemplatesFetched e)
		{
			fFileView.InitializeCreatePage(e.RecentTemplates, e.LocalTemplates, e.RemoteTemplates);
			fFileView.InitializeTemplatesPage(e.Site, e.RemoteTemplates);
			fFileView.ShowCreatePage();
		}
		private void _Handle(TemplatesUpdated e)
		{
			if (fShell != null)
			{
				fFileView.UpdateRemoteTemplates(e.RemoteTemplates);
				fShell.Notify(fNls.TemplatesSaved);
			}
		}
		private void _Handle(RootWebEntryLoaded e)
		{
			if (!fRootWebEntryLoaded)
			{
				fRootWebEntryLoaded = true;
				fFileView.Dispatch(e);
			}
			fFileView.ShowTemplatesPage();
		}
		private void _Handle(MessagePosted e)
		{
			fView.UpdateProgress(e.Message, e.Type);
		}
		private void _Handle(CreationDone e)
		{
			fView.UpdateProgress(string.Format(fNls.UpdateObjects));
			// Child objects are published only when the creation returned data.
			if (!e.DataMap.IsEmpty())
			{
				PubSub.Publish(new ChildObjectsFetched(e, e.DataMap, e.User, e.Container));
			}
			var cmd = Command as CreateFile;
			// The edit action is queued only for files, only when the user asked for it, and only
			// after an error-free creation.
			if (cmd != null && fEditAfterCreate && !e.HasErrors)
			{
				cmd.PendingMessage = new ExecuteAction(e, "Edit", cmd.EntryId, e.ObjectId);
			}
			if (!e.HasErrors)
			{
				_UpdateUserData();
			}
			_Finish(e);
		}

		private void _UpdateUserData()
		{
			// When both inputs are set, the folder input wins, and only one of them is stored.
			if (fCreateFolderInput != null)
			{
				fCreateFolderInput.SiteUrl = fSite.SiteUrl;
				fCreateInput.Update(fCreateFolderInput);
			}
			else if (fCreateFileInput != null)
			{
				fCreateFileInput.SiteUrl = fSite.SiteUrl;
				fCreateInput.Update(fCreateFileInput);
			}
		}
		private static void _EnsureFileExtension(CreateFilePackage pkg)
		{
			var ext = pkg.Template.Location.GetSimpleExtension();
			// The name is first made a valid file-system name, then given the extension taken from
			// the template's location.
			pkg.FileName = pkg.FileName.EnsureValidFSName().EnsureFileExt(ext);
		}
		private void _Finish(OperationDone e)
		{
			// After the base handling with the current view and strings, the created items'
			// chronicle ids are published for selection.
			_Handle(e, fView, fNls);
			PubSub.Publish(new SelectionRequested(e, e.ChronicleIds));
		}
	}
}
