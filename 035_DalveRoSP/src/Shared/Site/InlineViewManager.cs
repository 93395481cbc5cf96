/*
 * Routes each CommandRequestedEvent to the inline view it needs (confirmation, check-in, publish,
 * recycle, export, import, metadata or recycle bin) or straight to a progress message, and reacts
 * when commands finish. The constructor registers every view model with the base, points the
 * metadata Cancel and error Close commands at one closing routine, and subscribes to completion
 * and node-property events. On completion it may ask for open documents to be closed. It then
 * publishes CommandDoneEvent or hides views, depending on Standalone and the action. Last, it
 * clears the state the views share between commands. Cancellation and closing also branch on
 * Standalone.
 */
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Shared.Site
{
  internal sealed class InlineViewManager : InlineViewManagerBase, IInlineViewManager
  {
    public InlineViewManager(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider,
      ICheckinViewModel checkinViewModel, IPublishViewModel publishViewModel,
      IConfirmationViewModel confirmationViewModel, IWorkInProgressViewModel progressViewModel,
      IErrorInfoViewModel errorInfoViewModel, IExportInfoViewModel exportInfoViewModel,
      IImportInfoViewModel importInfoViewModel, IMetaDataViewModel metaDataViewModel,
      IRecycleViewModel recycleViewModel, IRecycleBinViewModel recycleBinViewModel)
      : base(xspProvider, prismProvider, progressViewModel, errorInfoViewModel)
    {
      // Each property keeps the instance returned by _RegisterViewModel, not the argument itself.
      CheckinViewModel = _RegisterViewModel(checkinViewModel);
      PublishViewModel = _RegisterViewModel(publishViewModel);
      ConfirmationViewModel = _RegisterViewModel(confirmationViewModel);
      ExportInfoViewModel = _RegisterViewModel(exportInfoViewModel);
      ImportInfoViewModel = _RegisterViewModel(importInfoViewModel);
      MetaDataViewModel = _RegisterViewModel(metaDataViewModel);
      RecycleViewModel = _RegisterViewModel(recycleViewModel);
      RecycleBinViewModel = _RegisterViewModel(recycleBinViewModel);
      
      // Metadata Cancel and error Close share _OnRequestClosing, which publishes a done event in
      // standalone use and hides the views otherwise.
      MetaDataViewModel.CancelCommand = new DelegateCommand(_OnRequestClosing);
      ErrorInfoViewModel.CloseCommand = new DelegateCommand(_OnRequestClosing);

      // Subscribes only after every property is set, because both handlers read these view models.
      _SubscribeEvents();
    }

    public ICheckinViewModel CheckinViewModel { get; private set; }
    public IPublishViewModel PublishViewModel { get; private set; }
    public IConfirmationViewModel ConfirmationViewModel { get; private set; }
    public IExportInfoViewModel ExportInfoViewModel { get; private set; }
    public IImportInfoViewModel ImportInfoViewModel { get; private set; }
    public IMetaDataViewModel MetaDataViewModel { get; private set; }
    public IRecycleViewModel RecycleViewModel { get; private set; }
    public IRecycleBinViewModel RecycleBinViewModel { get; private set; }

    protected override bool _StartViewCore(CommandRequestedEvent evt)
    {
      // The return value reports whether the action was taken up here; Refresh and unknown keys
      // fall to default and return false.
      switch (evt.ActionKey)
      {
        // Clipboard actions show no view and go straight to progress.
        case ActionKey.Cut:
        case ActionKey.Copy:
          _AcceptAndStartProgress(evt, NlsKey.InlineMessageWaitForClipboard);
          break;
        case ActionKey.Paste:
        case ActionKey.PasteAsNewFolder:
        case ActionKey.MoveHere:
        case ActionKey.MoveHereAsNewFolder:
          _AcceptAndStartProgress(evt, NlsKey.InlineMessageWaitForPaste);
          break;
        case ActionKey.CancelCheckout:
          _StartCancelCheckoutDocument(evt);
          break;
        case ActionKey.Checkin:
          _StartCheckinDocument(evt);
          break;
        case ActionKey.Publish:
          _StartInlineView(PublishViewModel, evt, NlsKey.PublishViewLabel, NlsKey.InlineMessageWaitForPublish);
          break;
        case ActionKey.Delete:
          _StartDeleteDocument(evt);
          break;
        case ActionKey.DeleteVersion:
          _ConfirmAndStartAction(evt, NlsKey.DeleteVersionViewLabel, NlsKey.InlineMessageWaitForDeleteVersion);
          break;
        case ActionKey.RenameDocument:
          // The progress text is set before the duplicate check, and the later
          // _AcceptAndStartProgress(evt) call passes no message key.
          _ProgressMessage = L10NService.Emplace(NlsKey.RenameDocumentProgressProgressMessage, evt.NewName);
          _CheckDuplicateNameAndStartProgress(evt, NlsKey.RenameDuplicateDocumentNameWarning);
          break;
        case ActionKey.RenameVersion:
          // The progress text uses the old and modified names, while the duplicate warning below
          // is filled from evt.NewName.
          _ProgressMessage = L10NService.Emplace2(NlsKey.RenameVersionProgressProgressMessage, evt.Name, evt.ModifiedName);
          _CheckDuplicateNameAndStartProgress(evt, NlsKey.RenameDuplicateDocumentNameWarning);
          break;
        case ActionKey.RenameVersionComment:
          _ProgressMessage = L10NService.Emplace2(NlsKey.RenameVersionCommentProgressProgressMessage, evt.Name, evt.ModifiedName);
          _CheckDuplicateNameAndStartProgress(evt, NlsKey.RenameVersionCommentDuplicateDocumentNameWarning);
          break;
        case ActionKey.DeleteFolder:
          _StartDeleteFolder(evt);
          break;
        case ActionKey.NewDocument:
        case ActionKey.NewFolder:
          _AcceptAndStartProgress(evt, NlsKey.InlineMessageWaitForNew);
          break;
        case ActionKey.OpenDocument:
          _AcceptAndStartProgress(evt, NlsKey.InlineMessageWaitForOpen);
          break;
        case ActionKey.ExportFromContentRoot:
          _AcceptAndStartProgress(evt, NlsKey.InlineMessageWaitForExportContentRoot);
          break;
        case ActionKey.ExportFromDocument:
          _StartInlineView(ExportInfoViewModel, evt, NlsKey.ExportViewLabel, NlsKey.InlineMessageWaitForExportDocument);
          break;
        case ActionKey.ExportFromFolder:
          // Export from a folder asks for the target folder and runs without a progress message.
          // When it completes, it publishes CommandDoneEvent instead of hiding views.
          _StartInlineView(ExportInfoViewModel, evt, NlsKey.ExportViewLabel, NlsKey.None);
          break;
        case ActionKey.Import:
          // Import and the metadata actions make progress cancellable before starting;
          // _ResetInlineViewModelStates sets it back to false.
          ProgressViewModel.IsCancellable = true;
          _StartInlineView(ImportInfoViewModel, evt, NlsKey.ImportViewLabel, NlsKey.InlineMessageWaitForImport);
          break;
        case ActionKey.ExportMetaDataFromDocument:
        case ActionKey.ImportMetaDataIntoDocument:
          ProgressViewModel.IsCancellable = true;
          // Metadata export and import share the export view, label and wait message.
          _StartInlineView(ExportInfoViewModel, evt, NlsKey.ExportViewLabel, NlsKey.InlineMessageWaitForExport);
          break;
        case ActionKey.Properties:
        case ActionKey.FolderProperties:
          // Properties opens the metadata view at once with the node name in its label; values
          // arrive later through _OnNodePropertiesFetched.
          MetaDataViewModel.Start(evt, L10NService.Emplace(NlsKey.MetaDataViewLabel, evt.Name));
          break;
        case ActionKey.ShowRecycleBin:
          RecycleBinViewModel.Start(evt, L10NService[NlsKey.RecycleBinViewLabel]);
          break;
        case ActionKey.Refresh:
        default:
          return false;
      }
      return true;
    }

    protected override void _OnCommandCancelledCore()
    {
      // Standalone use closes entirely; otherwise only the shared view state is cleared, so the
      // next command starts clean.
      if (Standalone)
        _OnRequestClosing();
      else
        _ResetInlineViewModelStates();
    }

    protected override void _ShutDownCore()
    {
      // Views are shut down before the base shuts down.
      _ShutDownViews();
      base._ShutDownCore();
    }

    /// <summary>
    /// Order matters: post-command handling may read the confirmation and progress state, which is
    /// cleared only afterwards; _OnCommandCompletedCore runs last.
    /// </summary>
    private void _OnCommandCompleted(Common.Event.CommandCompletedEvent evt)
    {
      _HandleCompletedCommand(evt);
      _ResetInlineViewModelStates();
      _OnCommandCompletedCore();
    }

    private void _OnRequestClosing()
    {
      if (Standalone)
      {
        // ActionKey.None marks a close that finished no action.
        _PubSub.Publish(new CommandDoneEvent(ActionKey.None));
      }
      else
      {
        _HideViews();
      }
    }

    private void _OnNodePropertiesFetched(Common.Event.NodePropertiesFetchedEvent evt)
    {
      // Fetched values are dropped unless the metadata view is visible, for example after it was
      // cancelled.
      if (MetaDataViewModel.IsVisible)
        MetaDataViewModel.Load(evt.ListId, evt.FieldValues);
    }

    private void _SubscribeEvents()
    {
      _PubSub.Subscribe<Common.Event.CommandCompletedEvent>(_OnCommandCompleted);
      _PubSub.Subscribe<Common.Event.NodePropertiesFetchedEvent>(_OnNodePropertiesFetched);
    }

    private void _ConfirmAndStartAction(CommandRequestedEvent evt, NlsKey viewKey,
      NlsKey progressKey = default(NlsKey), string progressInfo = default(string))
    {
      // All confirm-first actions, such as DeleteVersion and CancelCheckout, use the shared
      // confirmation view.
      _StartInlineView(ConfirmationViewModel, evt, viewKey, progressKey, string.Empty, progressInfo);
    }

    private void _HandleCompletedCommand(Common.Event.CommandCompletedEvent evt)
    {
      // Runs in both modes, before the done event or hiding.
      _RequestCloseOpenedDocuments(evt);

      if (Standalone)
        _ExecutePostCommandOperationsForStandaloneUsage(evt);
      else
        _ExecutePostCommandOperations(evt);
    }

    private void _RequestCloseOpenedDocuments(Common.Event.CommandCompletedEvent evt)
    {
      // Only check-in, cancel checkout, delete and delete-folder request closing non-cached
      // documents; other actions publish nothing here.
      switch (evt.ActionKey)
      {
        case ActionKey.Checkin:
        case ActionKey.CancelCheckout:
        case ActionKey.Delete:
        case ActionKey.DeleteFolder:
          _PubSub.Publish(new CloseDocumentsNotCachedRequestedEvent());
          break;
      }
    }

    private void _ExecutePostCommandOperationsForStandaloneUsage(Common.Event.CommandCompletedEvent evt)
    {
      int actionKey = evt.ActionKey;
      var doneEvt = new CommandDoneEvent(actionKey);

      // Copy/move actions, plus RestoreVersion, RenameDocument and RenameVersion, carry the new
      // node and its URL; for other actions those fields are left unset.
      if (ActionKey.IsCopyMoveAction(actionKey))
        _InitializeWithNewNode(evt, doneEvt);
      else
      {
        switch (actionKey)
        {
          case ActionKey.RestoreVersion:
          case ActionKey.RenameDocument:
          case ActionKey.RenameVersion:
            _InitializeWithNewNode(evt, doneEvt);
            break;
        }
      }

      // Every completion in standalone use publishes a done event.
      _PubSub.Publish(doneEvt);
    }

    private static void _InitializeWithNewNode(Common.Event.CommandCompletedEvent evt, CommandDoneEvent cmdDoneEvt)
    {
      cmdDoneEvt.NewNode = evt.NewNode;
      cmdDoneEvt.NewNodeUrl = evt.NewNodeUrl;
    }

    private void _ExecutePostCommandOperations(Common.Event.CommandCompletedEvent evt)
    {
      // In inline use the three export actions publish CommandDoneEvent and leave their views;
      // every other action hides the views.
      switch (evt.ActionKey)
      {
        case ActionKey.ExportFromContentRoot:
        case ActionKey.ExportFromDocument:
        case ActionKey.ExportFromFolder:
          _PubSub.Publish(new CommandDoneEvent(evt.ActionKey));
          break;
        default:
          _HideViews();
          break;
      }
    }

    private void _ResetInlineViewModelStates()
    {
      // These settings outlive a single command: cancel checkout sets the warning, and a duplicate
      // name sets CancelOnly.
      ConfirmationViewModel.WarningMessage = string.Empty;
      ConfirmationViewModel.CancelOnly = false;
      ProgressViewModel.IsCancellable = false;
    }

    private void _CheckDuplicateNameAndStartProgress(CommandRequestedEvent evt, NlsKey warningKey)
    {
      // With a duplicate name, such as a rename to an existing name, only a cancel-only warning is
      // shown and no progress starts.
      if (evt.DuplicateName)
      {
        ConfirmationViewModel.CancelOnly = true;
        ConfirmationViewModel.Start(evt, L10NService.Emplace(warningKey, evt.NewName));
      }
      else
      {
        _AcceptAndStartProgress(evt);
      }
    }

    private void _StartCheckinDocument(CommandRequestedEvent evt)
    {
      // The warning is set before the view starts, so it is in place when the view opens.
      CheckinViewModel.WarningMessage = evt.WarningMessage;
      _StartInlineView(CheckinViewModel, evt, NlsKey.CheckinViewLabel, NlsKey.InlineMessageWaitForCheckin);
    }

    private void _StartCancelCheckoutDocument(CommandRequestedEvent evt)
    {
      ConfirmationViewModel.WarningMessage = evt.WarningMessage;
      _ConfirmAndStartAction(evt, NlsKey.CancelCheckoutViewLabel, NlsKey.InlineMessageWaitForCancelCheckout);
    }

    private void _StartDeleteDocument(CommandRequestedEvent evt)
    {
      RecycleViewModel.WarningMessage = evt.WarningMessage;
      // RemoveMode comes from the event's common user data.
      RecycleViewModel.RemoveMode = evt.UserData.CommonUserData.RemoveMode;
      _StartInlineView(RecycleViewModel, evt, NlsKey.RemoveWarningLabel, NlsKey.InlineMessageWaitForDelete);
    }

    private void _StartDeleteFolder(CommandRequestedEvent evt)
    {
      // Needs at least one entry in IdPaths, since First throws on an empty sequence; the first
      // path is passed as both trailing string arguments.
      string path = evt.IdPaths.First().AnchorId.Path;

      RecycleViewModel.WarningMessage = evt.WarningMessage;
      RecycleViewModel.RemoveMode = evt.UserData.CommonUserData.RemoveMode;
      _StartInlineView(RecycleViewModel, evt, NlsKey.RemoveFolderWarningLabel, NlsKey.InlineMessageWaitForDeleteFolder, path, path);
    }
  }
}
