/*
 * Drives the new-document dialog by gathering a template URL from the template selector, a
 * container path from the folder selector and a typed file name, then asking the creation
 * controller to create the document. Selector changes arrive as pub/sub events, which re-raise
 * property changes and refresh the create command's enabled state. Creating first saves the user
 * data of every registered child view model and the chosen location. The dialog closes only when a
 * CommandDoneEvent for CreateNewDocument arrives, and that event's new node id is written back
 * onto the request event.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows.Input;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Module.Creation.Base;
using DalveRo.SP.Module.Creation.Common;
using DalveRo.SP.Module.Creation.InlineView;
using DalveRo.SP.Module.Creation.UserData;
using DalveRo.SP.UserData;

namespace DalveRo.SP.Module.Creation.Document.Core {

    internal sealed class NewDocumentViewModel : ViewModelBase, INewDocumentViewModel {

        /// <summary>
        /// The request event serves as input (DialogTitle and the initial SelectedContainerPath)
        /// and as output, since NewNodeId is set on it when creation completes.
        /// </summary>
        private readonly SP.Common.Event.DocumentCreationRequestedEvent fResultEvent;
        private readonly Controller.ICreationController fController;
        private readonly IUserDataManager fUserDataManager;
        private readonly SP.Common.Model.ISpConfig fConfig;
        /// <summary>
        /// Holds the child selectors registered in the constructor, so each can be told to save its
        /// user data before creation and to shut down when the dialog closes.
        /// </summary>
        private readonly List<ICreationViewModel> fViewModels = new List<ICreationViewModel>();
        private ViewMode fViewMode;
        private string fNewFileName;
        private string fSelectedContainerPath;

        public NewDocumentViewModel(
            SP.Common.Service.IXspServiceProvider xspProvider, Wpf.Library.Service.IPrismServiceProvider prismProvider,
            Controller.ICreationController controller, IInlineViewManager viewManager, Template.ITemplateSelectorViewModel templateSelector,
            Folder.IFolderSelectorViewModel folderSelector,
            IUserDataManager userDataManager, SP.Common.Model.ISpConfig spConfig,
            SP.Common.Event.DocumentCreationRequestedEvent evt)
            : base(xspProvider, prismProvider) {
            
            fController = controller;
            ViewManager = viewManager;
            TemplateSelector = _RegisterViewModel(templateSelector);
            ContainerSelector = _RegisterViewModel(folderSelector);
            fUserDataManager = userDataManager;
            fConfig = spConfig;
            fResultEvent = evt;

            // Commands must exist before _InitializeViewModel runs, because setting
            // SelectedContainerPath there calls _UpdateCommandStates on DocumentCommand.
            _InitializeCommands();
            _InitializeViewModel();
            _SubscribeEvents();
        }
        public string DialogTitle {
            get {
                return fResultEvent.DialogTitle;
            }
        }
        public ViewMode ViewMode {
            get {
                return fViewMode;
            }
            set {
                SetValue(ref fViewMode, value, () => ViewMode);
            }
        }
        #region ICreationViewModel members
        public IEnumerable<string> RecentLocations {
            get {
                return _UserData.RecentLocations;
            }
        }
        public IInlineViewManager ViewManager {
            get;
            private set;
        }
        public Template.ITemplateSelectorViewModel TemplateSelector {
            get;
            private set;
        }
        public Folder.IFolderSelectorViewModel ContainerSelector {
            get;
            private set;
        }
        #endregion
        #region INewDocumentViewModel members
        public bool CanCreateFolder {
            get {
                // Folder creation is blocked while an inline view is open or while no parent node
                // is selected in the folder selector.
                return !ViewManager.InlineViewDisplayed && ContainerSelector.SelectedParentNode != null;
            }
        }
        public string NewFileName {
            // The getter is private, so outside code can only write the name. The create path
            // reads the backing field directly.
            private get {
                return fNewFileName;
            }
            set {
                // Validation runs before the value is stored. An invalid name throws, the field
                // keeps its previous value and no change notification is raised.
                _ValidateNewFileName(value);
                if (SetValue(ref fNewFileName, value, () => NewFileName)) {
                    _UpdateCommandStates();
                }
            }
        }
        public string SelectedContainerPath {
            get {
                return fSelectedContainerPath;
            }
            set {
                // The create command is re-evaluated only when SetValue returns true, so assigning
                // the same path again does nothing further.
                if (SetValue(ref fSelectedContainerPath, value, () => SelectedContainerPath)) {
                    _UpdateCommandStates();
                }
            }
        }
        public string SelectedTemplateUrl {
            get {
                return TemplateSelector.SelectedTemplateUrl;
            }
        }
        public ICommand HelpCommand {
            get;
            private set;
        }
        public ICommand DocumentCommand {
            get;
            private set;
        }
        public ICommand CancelCommand {
            get;
            private set;
        }
        #endregion
        public override bool StartClosing() {
            // Unsubscribing first keeps event handlers from running against children that are shut
            // down in the next steps.
            _PubSub.UnsubscribeAll();
            ViewManager.ShutDown();
            fViewModels.ForEach(vm => vm.ShutDown());
            return base.StartClosing();
        }
        #region private
        private void _OnCreationViewSelected(Event.CreationViewSelectedEvent evt) {
            ViewMode = evt.ViewMode;
        }
        private void _OnTemplateSelected(Event.TemplateSelectedEvent evt) {
            RaisePropertyChanged(() => SelectedTemplateUrl);
            _UpdateAppBarDisplay();
        }
        private void _OnFolderSelected(Event.FolderSelectedEvent evt) {
            SelectedContainerPath = ContainerSelector.SelectedContainerPath;
            _UpdateAppBarDisplay();
        }
        private void _OnDisplayUpdateRequested(Event.DisplayUpdateRequestedEvent evt) {
            _UpdateAppBarDisplay();
        }
        private void _OnCommandDone(SP.Event.CommandDoneEvent evt) {
            // Completions of any other action key are ignored, so only a finished document
            // creation closes the dialog.
            if (evt.ActionKey == Library.Model.ActionKey.CreateNewDocument) {
                fResultEvent.NewNodeId = evt.NewNodeId;
                _NotifyClose();
            }
        }
        private void _CreateDocument() {
            // User data is saved before the guard, so selections and the location are persisted
            // even when the guard fails and nothing is created.
            _SaveUserData();
            if (_CanCreateDocument()) {
                _DoCreateDocument();
            }
        }
        private bool _CanCreateDocument() {
            // This is also DocumentCommand's CanExecute predicate. For example, with a template
            // selected, a path of "/Shared" and an empty file name, it returns false and the
            // command stays disabled.
            return !ViewManager.InlineViewDisplayed &&
                !String.IsNullOrEmpty(SelectedTemplateUrl) &&
                !String.IsNullOrEmpty(fSelectedContainerPath) && !String.IsNullOrEmpty(fNewFileName);
        }
        private void _Cancel() {
            _NotifyClose();
        }

        private Creation.UserData.ICreationUserData _UserData {
            get {
                return fUserDataManager.Data.CreationUserData;
            }
        }
        private T _RegisterViewModel<T>(T viewModel) where T : ICreationViewModel {
            fViewModels.Add(viewModel);
            return viewModel;
        }
        private void _InitializeCommands() {
            HelpCommand = new DelegateCommand(() => _ShowHelp(SP.Common.Service.HelpKey.NewDialog));
            DocumentCommand = new DelegateCommand(_CreateDocument, _CanCreateDocument);
            CancelCommand = new DelegateCommand(_Cancel);
        }
        private void _InitializeViewModel() {
            _PubSub.Publish(new SP.Common.Event.SiteInitializedEvent());
            // The precedence is the path carried by the request, then the last saved location,
            // then an empty string, so the field is never left null here.
            SelectedContainerPath = fResultEvent.SelectedContainerPath ?? _UserData.SelectedLocation ?? String.Empty;
        }
        private void _SubscribeEvents() {
            _PubSub.Subscribe<Event.CreationViewSelectedEvent>(_OnCreationViewSelected);
            _PubSub.Subscribe<Event.TemplateSelectedEvent>(_OnTemplateSelected);
            _PubSub.Subscribe<Event.FolderSelectedEvent>(_OnFolderSelected);
            _PubSub.Subscribe<Event.DisplayUpdateRequestedEvent>(_OnDisplayUpdateRequested);
            _PubSub.Subscribe<SP.Event.CommandDoneEvent>(_OnCommandDone);
        }
        private void _ValidateNewFileName(string name) {
            Regex allowedCharacters = fConfig.FileNameCharSet;
            // Null or empty names and a missing character-set pattern skip the check. An empty
            // name is instead caught later by _CanCreateDocument.
            if (String.IsNullOrEmpty(name) || allowedCharacters == null) {
                return;
            }
            // Regex.IsMatch succeeds if the pattern matches anywhere in the name, so whether the
            // whole name is checked depends on how the configured pattern is anchored.
            if (!(allowedCharacters.IsMatch(name))) {
                string message = L10NService[SP.Common.Service.NlsKey.NewDocApi_Error_Invalid_File_Name_Characters];
                // The localized format string receives the rejected name as argument 0 and the
                // pattern as argument 1.
                throw new ApplicationException(String.Format(message, name, allowedCharacters));
            }
        }
        private void _UpdateCommandStates() {
            _UpdateCommandStates(DocumentCommand);
        }
        private void _SaveUserData() {
            // Children save first, then the current container path is added to recent locations,
            // and only then is everything persisted by Save.
            fViewModels.ForEach(vm => vm.SaveUserData());
            _UserData.AddRecentLocation(fSelectedContainerPath);
            fUserDataManager.Save();
        }
        /// <summary>
        /// Shared by the template, folder and display-update handlers, because each of these can
        /// change both folder-creation availability and the create command's state.
        /// </summary>
        private void _UpdateAppBarDisplay() {
            RaisePropertyChanged(() => CanCreateFolder);
            _UpdateCommandStates();
        }
        private void _DoCreateDocument() {
            // No result is read here. Completion is observed through _OnCommandDone, which
            // receives the new node id.
            fController.CreateDocument(fNewFileName, fSelectedContainerPath, SelectedTemplateUrl);
        }
        #endregion
    }
}
