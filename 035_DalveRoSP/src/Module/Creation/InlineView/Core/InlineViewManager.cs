/*
 * Turns folder and document command requests into inline confirmation or progress views and
 * reports their completion. _StartViewCore dispatches on the action key: a duplicate name opens
 * ConfirmationViewModel with a warning, otherwise a progress message is set and the request is
 * accepted, while deleting a folder always asks for confirmation. ConfirmationViewModel.CancelOnly
 * is shared state that each folder request sets and that a cancel clears. Each handled request,
 * view start and cancel publishes DisplayUpdateRequestedEvent, and a CommandCompletedEvent hides
 * the views and, for the creation and rename keys, republishes as CommandDoneEvent.
 */
using System.Linq;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Module.Creation.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.Creation.InlineView.Core
{
    internal sealed class InlineViewManager : InlineViewManagerBase, IInlineViewManager
    {
        public InlineViewManager (IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IConfirmationViewModel confirmationViewModel, IWorkInProgressViewModel progressViewModel, IErrorInfoViewModel errorInfoViewModel)
            : base(xspProvider, prismProvider, progressViewModel, errorInfoViewModel)
        {
            ConfirmationViewModel = _RegisterViewModel(confirmationViewModel);
            _SubscribeEvents();
        }


        public IConfirmationViewModel ConfirmationViewModel
        {
            get; private set;
        }


        /// <summary>
        /// Returns false for any action key not listed, without requesting a display update;
        /// handled keys ask the main view to redraw only after their handler has run.
        /// </summary>
        protected override bool _StartViewCore (CommandRequestedEvent evt)
        {
            switch (evt.ActionKey)
            {
            case ActionKey.CreateFolder:
                _HandleCreateFolder(evt);
                break;
            case ActionKey.RenameFolder:
                _HandleRenameFolder(evt);
                break;
            case ActionKey.DeleteFolder:
                _HandleDeleteFolder(evt);
                break;
            case ActionKey.CreateDocument:
            case ActionKey.CreateDocumentFromTemplate:
                _HandleCreateDocument(evt);
                break;
            default:
                return false;
            }
            _RequestUpdateDisplay();
            
            return true;
        }


        protected override void _OnViewStartedCore ()
        {
            _RequestUpdateDisplay();
        }


        protected override void _OnCommandCancelledCore ()
        {
            // A cancel clears CancelOnly so the next confirmation starts with it off;
            // create-folder and a duplicate rename set it again themselves.
            ConfirmationViewModel.CancelOnly = false;
            _RequestUpdateDisplay();
        }


        #region Event Handlers

        private void _OnCommandCompleted (CommandCompletedEvent evt)
        {
            // Views are hidden for every completed command, including keys this switch does not
            // forward.
            _HideViews();
            // DeleteFolder and any other key fall through without a CommandDoneEvent; the creation
            // and rename keys pass on the new node and its URL.
            switch (evt.ActionKey)
            {
            case ActionKey.CreateDocument:
            case ActionKey.CreateDocumentFromTemplate:
            case ActionKey.CreateFolder:
            case ActionKey.RenameFolder:
                _PubSub.Publish(new CommandDoneEvent(evt.ActionKey) { NewNode = evt.NewNode, NewNodeUrl = evt.NewNodeUrl });
                break;
            }
        }

        #endregion


        #region Other Methods

        private void _SubscribeEvents ()
        {
            _PubSub.Subscribe<CommandCompletedEvent>(_OnCommandCompleted);
        }


        #endregion


        #region Creation: Folder

        private void _HandleCreateFolder (CommandRequestedEvent evt)
        {
            // CancelOnly follows the duplicate flag, so a duplicate folder name gets a
            // confirmation that can only be cancelled, while a unique name turns it off.
            ConfirmationViewModel.CancelOnly = evt.DuplicateName;
            _HandleCreation(evt, NlsKey.ConfirmationCreateFolderSameName, NlsKey.ProgressCreatingFolder);
        }


        private void _HandleRenameFolder (CommandRequestedEvent evt)
        {
            // The progress text is built before the duplicate check from the old and modified
            // names; on a duplicate the confirmation reuses the create-folder same-name warning
            // with evt.NewName and is cancel-only.
            _ProgressMessage = L10NService.Emplace2(NlsKey.ProgressRenamingFolder, evt.Name, evt.ModifiedName);
            if (evt.DuplicateName)
            {
                ConfirmationViewModel.CancelOnly = true;
                ConfirmationViewModel.Start(evt, L10NService.Emplace(NlsKey.ConfirmationCreateFolderSameName, evt.NewName));
            }
            else
            {
                _AcceptAndStartProgress(evt);
            }
        }


        private void _HandleDeleteFolder (CommandRequestedEvent evt)
        {
            // First() throws InvalidOperationException when IdPaths is empty, so a delete request
            // must carry at least one path; only the first path's anchor path is used, passed as
            // both trailing arguments.
            var url = evt.IdPaths.First().AnchorId.Path;
            _StartInlineView(ConfirmationViewModel, evt, NlsKey.ConfirmationDeleteFolder, NlsKey.ConfirmationDeleteFolderToolTip, url, url);
        }


        private void _HandleCreateDocument (CommandRequestedEvent evt)
        {
            // Both the blank and from-template document keys reach here and share the document
            // same-name and progress texts.
            _HandleCreation(evt, NlsKey.ConfirmationCreateDocumentSameName, NlsKey.ProgressCreatingDocument);
        }


        private void _HandleCreation (CommandRequestedEvent evt, NlsKey warningKey, NlsKey messageKey)
        {
            // On a duplicate only the confirmation view is started and no progress message is set;
            // otherwise the message names evt.NewName and the request is accepted straight away.
            if (evt.DuplicateName)
            {
                ConfirmationViewModel.Start(evt, L10NService.Emplace(warningKey, evt.NewName));
            }
            else
            {
                _ProgressMessage = L10NService.Emplace(messageKey, evt.NewName);
                _AcceptAndStartProgress(evt);
            }
        }

        #endregion


        #region Request -> Main View

        private void _RequestUpdateDisplay ()
        {
            _PubSub.Publish(new DisplayUpdateRequestedEvent());
        }

        #endregion
    }
}
