/*
 * Runs the inline views of the cache page for action keys 1001 and 1002. Starting either key first
 * publishes a save or discard request for the resource ids, then starts the matching registered
 * view model and sets the progress message. When 1001, 1002 or 1080 completes, it requests closing
 * uncached documents and a display refresh; every completed command hides the views. View start
 * and command cancel also request a refresh, which ConfigCacheViewModel handles through
 * DisplayUpdateRequestedEvent.
 */
using System.Linq;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Display;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;
using DalveRo.SP.Module.ControlPanel.Cache.Event;

namespace DalveRo.SP.Module.ControlPanel.Cache.InlineView.Core
{
  internal sealed class InlineViewManager : InlineViewManagerBase, IInlineViewManager
  {
    public InlineViewManager(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ICheckinViewModel checkinViewModel, IConfirmationViewModel confirmationViewModel, IWorkInProgressViewModel progressViewModel, IErrorInfoViewModel errorInfoViewModel)
    : base(xspProvider, prismProvider, progressViewModel, errorInfoViewModel)
    {
      // Both view models pass through the base's _RegisterViewModel, and its results are stored in
      // the properties.
      CheckinViewModel = _RegisterViewModel(checkinViewModel);
      ConfirmationViewModel = _RegisterViewModel(confirmationViewModel);
      _SubscribeEvents();
    }
    public ICheckinViewModel CheckinViewModel { get; private set; }
    public IConfirmationViewModel ConfirmationViewModel { get; private set; }
    protected override bool _StartViewCore(OperationRequestedEvent evt)
    {
      switch (evt.ActionKey)
      {
        // Each case publishes its save or discard request before its view model starts.
        case 1001: _StartCheckinDocument(evt); break;
        case 1002: _StartCancelCheckoutDocument(evt); break;
        // Returning false reports the key as not handled.
        default: return false;
      }
      return true;
    }
    protected override void _OnViewStartedCore()
    {
      _RequestUpdateDisplay();
    }
    protected override void _OnCommandCancelledCore()
    {
      _RequestUpdateDisplay();
    }
    private void _OnCommandCompleted(CommandCompletedEvent evt)
    {
      switch (evt.ActionKey)
      {
        case 1001:
        case 1002:
        case 1080:
        {
          _RequestCloseOpenedDocuments();
          _RequestUpdateDisplay();
        } break;
      }
      // Runs for every completed command, including keys outside the switch.
      _HideViews();
    }
    private void _SubscribeEvents()
    {
      _PubSub.Subscribe<CommandCompletedEvent>(_OnCommandCompleted);
    }
    private void _RequestUpdateDisplay()
    {
      _PubSub.Publish(new DisplayUpdateRequestedEvent());
    }
    private void _RequestCloseOpenedDocuments()
    {
      _PubSub.Publish(new CloseDocumentsNotCachedRequestedEvent());
    }
    private void _StartCheckinDocument(OperationRequestedEvent evt)
    {
      _PubSub.Publish(new SaveDocumentsRequestedEvent { ResourceIds = evt.ResourceIds.ToArray() });
      CheckinViewModel.Start(evt, L10NService[NlsKey.MessageCheckinSucceeded]);
      _ProgressMessage = L10NService[NlsKey.ProgressCheckingInDocument];
    }
    private void _StartCancelCheckoutDocument(OperationRequestedEvent evt)
    {
      _PubSub.Publish(new DiscardDocumentsRequestedEvent { ResourceIds = evt.ResourceIds.ToArray() });
      ConfirmationViewModel.Start(evt, L10NService[NlsKey.MessageCancelCheckoutSucceeded]);
      _ProgressMessage = L10NService[NlsKey.ProgressCancellingCheckout];
    }
  }
}
