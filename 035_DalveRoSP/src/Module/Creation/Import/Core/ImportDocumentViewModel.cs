/*
 * Drives a dialog that uploads a local file under a new name into a chosen folder, using the
 * folder selector and inline-view manager it receives. The DocumentImportRequestedEvent passed in
 * supplies the title and local file path, and on success it receives the new node URL. The
 * selected path starts from the last saved import location and then follows FolderSelectedEvent.
 * Every change to the path or the name re-evaluates UploadCommand. Upload saves the location as
 * recent and then asks the controller to upload; a CommandDoneEvent with key 1009 closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;

using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Creation.Base;
using DalveRo.SP.Module.Creation.Controller;
using DalveRo.SP.Module.Creation.Event;
using DalveRo.SP.Module.Creation.Folder;
using DalveRo.SP.Module.Creation.InlineView;
using DalveRo.SP.Module.Creation.UserData;
using DalveRo.SP.UserData;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.Creation.Import.Core
{
    internal sealed class ImportDocumentViewModel : ViewModelBase, IImportDocumentViewModel
    {
        readonly ICreationController fController;
        readonly IUserDataManager fUserDataManager;
        /// <summary>
        /// The same event object passed in is both the input and the place where the result URL is
        /// written.
        /// </summary>
        readonly DocumentImportRequestedEvent fResultEvent;
        string fNewFileName, fSelectedContainerPath;

        public ImportDocumentViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ICreationController controller, IInlineViewManager viewManager, IFolderSelectorViewModel folderSelector, IUserDataManager userDataManager, DocumentImportRequestedEvent evt) : base(xspProvider, prismProvider)
        {
            fController = controller;
            fUserDataManager = userDataManager;
            fResultEvent = evt;

            ViewManager = viewManager;
            ContainerSelector = folderSelector;

            // Commands are built first because the SelectedContainerPath setter, run in
            // _InitializeViewModel, refreshes UploadCommand's state.
            _InitializeCommands();
            _InitializeViewModel();
            _SubscribeEvents();
        }

        public string DialogTitle
        {
            get { return fResultEvent.DialogTitle; }
        }

        public IEnumerable<string> RecentLocations
        {
            get { return _UserData.RecentLocationsForImport; }
        }

        public IInlineViewManager ViewManager { get; private set; }
        public IFolderSelectorViewModel ContainerSelector { get; private set; }

        public bool CanCreateFolder
        {
            // Folder creation needs no inline view open and a parent container selected.
            get { return !ViewManager.InlineViewDisplayed && ContainerSelector.SelectedParentNode != null; }
        }

        public string NewFileName
        {
            // The getter is private, so bindings can write the name while code outside cannot read
            // it.
            private get { return fNewFileName; }
            set { if ( SetValue(ref fNewFileName, value, () => NewFileName) ) _UpdateCommandStates(); }
        }

        public string SelectedContainerPath
        {
            get { return fSelectedContainerPath; }
            set { if ( SetValue(ref fSelectedContainerPath, value, () => SelectedContainerPath) ) _UpdateCommandStates(); }
        }

        public ICommand HelpCommand { get; private set; }
        public ICommand UploadCommand { get; private set; }

        public override bool StartClosing()
        {
            // Shuts down inline views, drops every subscription so no further events reach this
            // instance, shuts down the selector, then returns the base class's answer.
            ViewManager.ShutDown();
            _PubSub.UnsubscribeAll();
            ContainerSelector.ShutDown();
            return base.StartClosing();
        }
        
        void _OnFolderSelected(FolderSelectedEvent evt)
        {
            // The setter refreshes UploadCommand only if the path changed, and
            // _UpdateAppBarDisplay refreshes it again along with CanCreateFolder.
            SelectedContainerPath = ContainerSelector.SelectedContainerPath;
            _UpdateAppBarDisplay();
        }

        void _OnDisplayUpdateRequested(DisplayUpdateRequestedEvent obj)
        {
            _UpdateAppBarDisplay();
        }

        void _OnCommandDone(CommandDoneEvent evt)
        {
            if ( evt.ActionKey == 1009 )
            {
                // Stores the URL before closing, so whoever holds this event can read the created
                // node.
                fResultEvent.NewNodeUrl = evt.NewNodeUrl;
                _NotifyClose();
            }
        }

        void _UploadDocument()
        {
            // User data is saved before the check, so the location is recorded even when the
            // upload is then refused.
            _SaveUserData();

            if ( _CanUploadDocument() )
            {
                _DoUploadDocument();
            }
        }

        bool _CanUploadDocument()
        {
            // Example: a path set with an empty name gives false, and an open inline view blocks
            // the upload whatever the fields hold.
            return !ViewManager.InlineViewDisplayed && !String.IsNullOrEmpty(fSelectedContainerPath) && !String.IsNullOrEmpty(fNewFileName);
        }

        ICreationUserData _UserData
        {
            get { return fUserDataManager.Data.CreationUserData; }
        }

        void _InitializeCommands()
        {
            HelpCommand = new DelegateCommand(() =>
            {
                _ShowHelp(HelpKey.Import);
            });

            UploadCommand = new DelegateCommand(_UploadDocument, _CanUploadDocument);
        }

        void _InitializeViewModel()
        {
            _PubSub.Publish(new SiteInitializedEvent());
            // Seeds the path from the last saved import location, or an empty string when none is
            // stored.
            SelectedContainerPath = _UserData.SelectedLocationForImport ?? String.Empty;
        }

        void _SubscribeEvents()
        {
            _PubSub.Subscribe<FolderSelectedEvent>(_OnFolderSelected);
            _PubSub.Subscribe<DisplayUpdateRequestedEvent>(_OnDisplayUpdateRequested);
            _PubSub.Subscribe<CommandDoneEvent>(_OnCommandDone);
        }

        void _UpdateCommandStates()
        {
            _UpdateCommandStates(new ICommand[] { UploadCommand });
        }

        void _SaveUserData()
        {
            // Records the current path, even an empty one, as a recent location, then persists all
            // user data.
            _UserData.AddRecentLocationForImport(fSelectedContainerPath);
            fUserDataManager.Save();
        }

        void _UpdateAppBarDisplay()
        {
            RaisePropertyChanged(() => CanCreateFolder);
            _UpdateCommandStates();
        }

        void _DoUploadDocument()
        {
            fController.UploadDocument(fNewFileName, fSelectedContainerPath, fResultEvent.LocalFilePath);
        }
    }
}
