/*
 * Wraps a shared browser view model in folders-only, single-selection mode and turns its selection
 * into a container path for a creation dialog. Browser selection arrives through pub/sub events: a
 * container selection sets the parent and clears the child, and a node selection sets the child.
 * Each real change raises a change notice for SelectedContainerPath and publishes
 * FolderSelectedEvent, so listeners can read the path again. A CommandDoneEvent with a handled key
 * reselects or refreshes, then asks for focus on the file name. The eight exposed commands forward
 * to the browser and can execute only while this view is selected.
 */
using System;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;

using DalveRo.Wpf.Library.ViewModel;

using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Browser;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Creation.Base;
using DalveRo.SP.Module.Creation.Common;
using DalveRo.SP.Module.Creation.Event;

namespace DalveRo.SP.Module.Creation.Folder.Core
{
    internal sealed class FolderSelectorViewModel : ViewModelBase, IFolderSelectorViewModel, ICreationViewModel
    {
        /// <summary>
        /// Shared browser; selection events are handled only when it reports itself as their
        /// source.
        /// </summary>
        readonly IBrowserViewModel fBrowser;
        bool fIsSelected;
        IXNodeViewModel fSelectedParentNode, fSelectedChildNode;

        public FolderSelectorViewModel(IXspServiceProvider xspProvider, Wpf.Library.Service.IPrismServiceProvider prismProvider, IBrowserViewModel browser)
            : base(xspProvider, prismProvider)
        {
            fBrowser = browser;

            _Initialize();
            _SubscribeEvents();
            _InitializeCommands();
        }

        public bool IsSelected
        {
            get { return fIsSelected; }
            set
            {
                // Publishes CreationViewSelectedEvent only when the value actually changes and the
                // new value is true; deselecting publishes nothing.
                if ( SetValue(ref fIsSelected, value, () => IsSelected) && fIsSelected )
                {
                    _PubSub.Publish(new CreationViewSelectedEvent(ViewMode.FolderSelector));
                }
            }
        }

        public void SaveUserData()
        {
        }

        public string NewFolderName
        {
            // Write-only: assigning a name creates a folder at once instead of storing it, and
            // null or empty names are ignored.
            set { _CreateFolder(value); }
        }

        public IBrowserViewModel Browser { get { return fBrowser; } }

        public IXNodeViewModel SelectedParentNode
        {
            get { return fSelectedParentNode; }
            set { if ( SetValue(ref fSelectedParentNode, value, () => SelectedParentNode) ) _RefreshOnSelectionChange(); }
        }

        public IXNodeViewModel SelectedChildNode
        {
            get { return fSelectedChildNode; }
            set { if ( SetValue(ref fSelectedChildNode, value, () => SelectedChildNode) ) _RefreshOnSelectionChange(); }
        }

        public string SelectedContainerPath
        {
            // The child wins over the parent: with a child selected its path is used, otherwise
            // the parent's, and with neither an empty string, never null.
            get { return fSelectedChildNode != null ? fSelectedChildNode.Id.Path : (fSelectedParentNode != null ? fSelectedParentNode.Id.Path : String.Empty); }
        }

        public ICommand RefreshCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public ICommand RenameCommand { get; private set; }
        public ICommand StartFindCommand { get; private set; }
        public ICommand FindNextCommand { get; private set; }
        public ICommand FindPrevCommand { get; private set; }
        public ICommand StepIntoContainerCommand { get; private set; }
        public ICommand StepOutContainerCommand { get; private set; }

        protected override void _ShutDownCore()
        {
            Browser.ShutDown();
        }

        void _OnContainerSelected(ContainerSelectedEvent evt)
        {
            // Events from other browsers and events with a null container are ignored.
            if ( fBrowser.IsSelectionSource(evt.Source) && evt.Container != null )
            {
                // Clearing the child first lets SelectedContainerPath fall back to the new parent;
                // each setter that changes its value refreshes, so one event can refresh twice.
                SelectedChildNode = null;
                SelectedParentNode = evt.Container;
            }
        }

        void _OnNodeSelected(NodeSelectedEvent evt)
        {
            if ( fBrowser.IsSelectionSource(evt.Source) && evt.Node != null )
            {
                // The as-cast gives null for nodes that are not containers, which clears the child
                // and makes the path fall back to the parent.
                SelectedChildNode = evt.Node as IXContainerViewModel;
            }
        }

        void _OnCommandDone(CommandDoneEvent evt)
        {
            // Key 1020 selects the event's new node in the browser and republishes the selection,
            // key 1022 only refreshes the path display, and other keys are ignored; both handled
            // keys end by moving focus to the file name.
            switch ( evt.ActionKey )
            {
                case 1020:
                    fBrowser.SelectNode(evt.NewNode);
                    _RequestUpdateDisplay();
                    _RequestFocusChange();
                    break;
                case 1022:
                    _RefreshOnSelectionChange();
                    _RequestFocusChange();
                    break;
            }
        }

        void _Initialize()
        {
            fBrowser.BrowseMode = BrowseMode.Folders;
            fBrowser.SingleSelection = true;
        }

        void _SubscribeEvents()
        {
            _PubSub.Subscribe<ContainerSelectedEvent>(_OnContainerSelected);
            _PubSub.Subscribe<NodeSelectedEvent>(_OnNodeSelected);
            _PubSub.Subscribe<CommandDoneEvent>(_OnCommandDone);
        }

        void _InitializeCommands()
        {
            // Each command only runs the matching browser command with a null parameter; its
            // can-execute check reads IsSelected each time it is queried.
            RefreshCommand = new DelegateCommand(() => {fBrowser.RefreshCommand.Execute(null);}, () => IsSelected);
            DeleteCommand = new DelegateCommand(() => { fBrowser.DeleteCommand.Execute(null); }, () => IsSelected);
            RenameCommand = new DelegateCommand(() => { fBrowser.RenameCommand.Execute(null); }, () => IsSelected);
            StartFindCommand = new DelegateCommand(() => { fBrowser.StartFindCommand.Execute(null); }, () => IsSelected);
            FindNextCommand = new DelegateCommand(() => { fBrowser.FindNextCommand.Execute(null); }, () => IsSelected);
            FindPrevCommand = new DelegateCommand(() => { fBrowser.FindPrevCommand.Execute(null); }, () => IsSelected);
            StepIntoContainerCommand = new DelegateCommand(() => { fBrowser.StepIntoContainerCommand.Execute(null); }, () => IsSelected);
            StepOutContainerCommand = new DelegateCommand(() => { fBrowser.StepOutContainerCommand.Execute(null); }, () => IsSelected);
        }

        void _CreateFolder(string folderName)
        {
            if ( !String.IsNullOrEmpty(folderName) )
            {
                fBrowser.CreateFolder(folderName);
            }
        }

        void _UpdateSelectedContainerPathDisplay()
        {
            RaisePropertyChanged(() => SelectedContainerPath);
        }

        void _RequestUpdateDisplay()
        {
            _PubSub.Publish(new FolderSelectedEvent());
        }

        void _RefreshOnSelectionChange()
        {
            // Tells bindings that the computed path changed, then publishes FolderSelectedEvent so
            // other view models can copy it.
            _UpdateSelectedContainerPathDisplay();
            _RequestUpdateDisplay();
        }

        void _RequestFocusChange()
        {
            _PubSub.Publish(new FocusOnFileNameRequestedEvent());
        }
    }
}
