/*
 * Coordinates a set of registered inline view models with one shared progress view and one error
 * view, driven by command and operation events from the pub/sub service. Each request event first
 * hides and resets every view. It then asks the derived _StartViewCore override whether it started
 * a view, and sets InlineViewDisplayed only when it did. Accept events show the progress view only
 * while no registered inline view is visible. The progress text is prepared earlier by
 * _StartInlineView or _AcceptAndStartProgress. A failure resets the views and shows the error
 * view, and every cancel or close command funnels into _OnCommandCancelled.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display.Base
{
  internal class InlineViewManagerBase : ViewModelBase
  {
    protected InlineViewManagerBase(IXspServiceProvider xspProvider,
                                    IPrismServiceProvider prismProvider,
                                    IWorkInProgressViewModel progressViewModel,
                                    IErrorInfoViewModel errorInfoViewModel)
      : base(xspProvider, prismProvider)
    {
      ProgressViewModel = progressViewModel;
      ErrorInfoViewModel = errorInfoViewModel;
      // Closing the error view counts as a cancel, so it hides all views and runs
      // _OnCommandCancelledCore.
      ErrorInfoViewModel.CloseCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_OnCommandCancelled);
      _SubscribeEvents();
    }

    public bool InlineViewDisplayed
    {
      get { return fViewDisplayed; }
      set { SetValue(ref fViewDisplayed, value, () => InlineViewDisplayed); }
    }

    public bool Standalone { get; set; }

    public IWorkInProgressViewModel ProgressViewModel { get; private set; }

    public IErrorInfoViewModel ErrorInfoViewModel { get; private set; }

    protected string _ProgressMessage { get; set; }

    /// <summary>
    /// Overrides return true when they recognise the request and have started a view. The default
    /// false leaves InlineViewDisplayed untouched and skips _OnViewStartedCore.
    /// </summary>
    protected virtual bool _StartViewCore(CommandRequestedEvent evt)
    {
      return false;
    }

    protected virtual bool _StartViewCore(OperationRequestedEvent evt)
    {
      return false;
    }

    protected virtual void _OnViewStartedCore() {}

    protected virtual void _ResetViewsCore() {}

    protected virtual void _OnCommandCompletedCore() {}

    protected virtual void _OnCommandCancelledCore() {}

    private void _OnCommandRequested(CommandRequestedEvent evt)
    {
      // Clearing first means no view, progress message or error from an earlier command survives
      // into the view started for this one.
      _HideViews();
      _StartView(evt);
    }

    private void _OnOperationRequested(OperationRequestedEvent evt)
    {
      _HideViews();
      _StartView(evt);
    }

    private void _OnCommandAccepted(CommandAcceptedEvent evt)
    {
      _StartProgress(evt.SourceEvent);
    }

    private void _OnOperationAccepted(OperationAcceptedEvent evt)
    {
      _StartProgress(evt.SourceEvent);
    }

    /// <summary>
    /// Shared target of the error view's close command and of each registered view model's cancel
    /// command.
    /// </summary>
    private void _OnCommandCancelled()
    {
      _HideViews();
      _OnCommandCancelledCore();
    }

    private void _OnCommandFailed(CommandFailedEvent evt)
    {
      // The reset must run before Start, because _ResetViewsSelf sets ErrorInfoViewModel.IsVisible
      // to false. Unlike cancel, InlineViewDisplayed is left as it was.
      _ResetViews();
      ErrorInfoViewModel.Start(evt.ErrorInfo);
    }

    private void _SubscribeEvents()
    {
      _PubSub.Subscribe<CommandRequestedEvent>(_OnCommandRequested);
      _PubSub.Subscribe<CommandAcceptedEvent>(_OnCommandAccepted);
      _PubSub.Subscribe<OperationRequestedEvent>(_OnOperationRequested);
      _PubSub.Subscribe<OperationAcceptedEvent>(_OnOperationAccepted);
      _PubSub.Subscribe<CommandFailedEvent>(_OnCommandFailed);
    }

    /// <summary>
    /// A registered view model is reset with the others, counted by the visibility check in
    /// _StartProgress and offered shutdown. Its CancelCommand is replaced. The same instance is
    /// returned so registration can happen inline with an assignment.
    /// </summary>
    protected T _RegisterViewModel<T>(T viewModel) where T : IInlineViewModel
    {
      fViewModels.Add(viewModel);
      viewModel.CancelCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_OnCommandCancelled);
      return viewModel;
    }

    protected void _HideViews()
    {
      InlineViewDisplayed = false;
      _ResetViews();
    }

    protected void _StartInlineView(IInlineViewModel view, CommandRequestedEvent evt, NlsKey viewKey,
                                    NlsKey progressKey)
    {
      _StartInlineView(view, evt, viewKey, progressKey, string.Empty, string.Empty);
    }

    /// <summary>
    /// With an empty viewInfo the plain localized text for viewKey is used; otherwise Emplace
    /// inserts viewInfo into it. The progress message is only replaced when progressKey is not
    /// NlsKey.None, so it otherwise keeps its current value, which is empty after a reset.
    /// </summary>
    protected void _StartInlineView(IInlineViewModel view, CommandRequestedEvent evt, NlsKey viewKey,
                                    NlsKey progressKey, string viewInfo, string progressInfo)
    {
      var message = string.IsNullOrEmpty(viewInfo)
                      ? L10NService[viewKey]
                      : L10NService.Emplace(viewKey, viewInfo);
      view.Start(evt, message);
      if (progressKey != NlsKey.None)
        _ProgressMessage = string.IsNullOrEmpty(progressInfo)
                             ? L10NService[progressKey]
                             : L10NService.Emplace(progressKey, progressInfo);
    }

    /// <summary>
    /// When info is null or empty, the plain text for progressMsgKey becomes the progress message.
    /// </summary>
    protected void _AcceptAndStartProgress(CommandRequestedEvent evt, NlsKey progressMsgKey, string info = null)
    {
      _ProgressMessage = string.IsNullOrEmpty(info)
                           ? L10NService[progressMsgKey]
                           : L10NService.Emplace(progressMsgKey, info);
      _AcceptAndStartProgress(evt);
    }

    protected void _AcceptAndStartProgress(CommandRequestedEvent evt)
    {
      _AcceptCommand(evt);
      _StartProgress(evt);
    }

    protected void _AcceptAndStartProgress(OperationRequestedEvent evt)
    {
      // The operation path publishes its accept event directly, since _AcceptCommand only handles
      // command requests.
      _PubSub.Publish(new OperationAcceptedEvent(evt));
      _StartProgress(evt);
    }

    protected void _AcceptCommand(CommandRequestedEvent evt)
    {
      _PubSub.Publish(new CommandAcceptedEvent(evt));
    }

    protected void _StartProgress(IProgressAware evt)
    {
      // Progress stays hidden while any registered inline view is still visible. With no
      // registered view models, Any is false and progress always starts.
      if (!fViewModels.Any(vm => vm.IsVisible))
        ProgressViewModel.Start(evt, _ProgressMessage);
    }

    private void _ResetViews()
    {
      _ResetViewsSelf();
      // Base cleanup runs before the derived hook, so overrides see the registered views and
      // shared views already hidden.
      _ResetViewsCore();
    }

    private void _ResetViewsSelf()
    {
      fViewModels.ForEach(vm => vm.Reset());
      // Any accept that follows without a new message passes an empty string to the progress view.
      _ProgressMessage = string.Empty;
      ProgressViewModel.IsVisible = false;
      ErrorInfoViewModel.IsVisible = false;
    }

    private void _StartView(CommandRequestedEvent evt)
    {
      if (_StartViewCore(evt))
      {
        InlineViewDisplayed = true;
        _OnViewStartedCore();
      }
    }

    private void _StartView(OperationRequestedEvent evt)
    {
      if (_StartViewCore(evt))
      {
        InlineViewDisplayed = true;
        _OnViewStartedCore();
      }
    }

    protected void _ShutDownViews()
    {
      // View models that do not implement IShutDown are skipped.
      fViewModels.ForEach(vm =>
                            {
                              var shutDown = vm as IShutDown;
                              if (shutDown != null)
                                shutDown.ShutDown();
                            });
    }

    private bool fViewDisplayed;
    private readonly List<IInlineViewModel> fViewModels = new List<IInlineViewModel>();
  }
}
