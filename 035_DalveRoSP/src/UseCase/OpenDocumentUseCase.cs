/*
 * Decides whether a document node opens for editing or for viewing, then runs the matching action
 * the caller supplied. The decision follows the node's lock status. A checked-out node opens for
 * edit. A remotely locked node also opens for edit, either directly when the config's warning is
 * off or after the user confirms a yes/no box. An unlocked node takes the answer of a
 * default-action query event, and any other status opens for view. A Cancel result runs neither
 * action.
 */
using System;
using DalveRo.Library;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Extension;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Event;
using DalveRo.SP.ViewModel;

namespace DalveRo.SP.UseCase
{
    internal sealed class OpenDocumentUseCase
    {
        readonly IL10NService fL10NService;
        readonly IShellService fShellService;
        readonly IPublisher fPublisher;
        readonly ISpConfig fConfig;

        public OpenDocumentUseCase(IL10NService l10NService, IShellService shellService,
            IPublisher publisher, ISpConfig spConfig)
        {
            fL10NService = l10NService;
            fShellService = shellService;
            fPublisher = publisher;
            fConfig = spConfig;
        }

        public void Execute(IXNodeViewModel node, Action editAction, Action viewAction)
        {
            // A null node does nothing.
            if (node == null)
            {
                return;
            }

            var action = _QueryAction(node);
            // Cancel has no case here, so it falls through and neither action runs.
            switch (action)
            {
                case ActionKey.OpenForView:
                    // A missing action for the chosen mode is skipped silently.
                    if (viewAction != null)
                    {
                        viewAction();
                    }
                    break;

                case ActionKey.OpenForEdit:
                    if (editAction != null)
                    {
                        editAction();
                    }
                    break;
            }
        }

        // Privates

        int _QueryAction(IXNodeViewModel node)
        {
            switch (node.LockStatus())
            {
                case XLockStatus.CheckedOut:
                    return ActionKey.OpenForEdit;

                case XLockStatus.RemoteLocked:
                    if (!fConfig.RemoteLockWarningEnabled)
                    {
                        return ActionKey.OpenForEdit;
                    }
                    return _QueryActionForDocWithMetaLock(node);

                case XLockStatus.Unlocked:
                    return _QueryActionForDocWithNoLock(node);
            }

            // Any lock status not handled above opens read-only.
            return ActionKey.OpenForView;
        }

        int _QueryActionForDocWithMetaLock(IXNodeViewModel node)
        {
            var message = fL10NService.Emplace(NlsKey.MsgRemoteLockWarning, node.Name);
            // Answering No to the remote-lock warning cancels the open.
            if (!fShellService.YesNoMessageBox(message))
            {
                return ActionKey.Cancel;
            }

            return ActionKey.OpenForEdit;
        }

        int _QueryActionForDocWithNoLock(IXNodeViewModel node)
        {
            var evt = new QueryDefaultActionRequestedEvent();
            fPublisher.Publish(evt);
            // A handler's cancellation takes precedence over its edit choice.
            if (evt.IsCancelled)
            {
                return ActionKey.Cancel;
            }

            // If no handler sets OpenForEdit, the node opens for view.
            if (!evt.OpenForEdit)
            {
                return ActionKey.OpenForView;
            }

            return ActionKey.OpenForEdit;
        }
    }
}
