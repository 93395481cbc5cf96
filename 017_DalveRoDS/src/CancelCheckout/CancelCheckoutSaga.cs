/*
 * Drives the cancel-checkout dialog from start to close. The constructor subscribes to pub-sub
 * events at once. StartWith builds the view through the factory with _Revert as the revert action,
 * sets up the error page, picks the one-document or warning page and shows the dialog modally.
 * _Revert switches to the progress page and passes the saga's unique id to the revert service; the
 * handlers compare that id with each event's Trigger to update progress or close. Dispose releases
 * the subscriptions and the view model.
 */
using System;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Command;
using DalveRo.DS.Pages;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.DS.CancelCheckout
{
  internal sealed class CancelCheckoutSaga : IDisposable
  {
    private ISagaServices fServices;
    private ViewFactory fFactory;
    private IRevert fRevert;
    private RevertViewModel fViewModel;
    /// <summary>
    /// Unique per instance; it tags the revert request so events for other sagas can be told apart.
    /// </summary>
    private string fId = "CancelCheckoutSaga_" + Guid.NewGuid();

    public CancelCheckoutSaga(ISagaServices services, ViewFactory factory, IRevert revert)
    {
      fServices = services;
      fFactory = factory;
      fRevert = revert;

      _Subscribe();
    }

    public void Dispose()
    {
      if (fServices != null)
      {
        // Must run before fServices is cleared, since _PubSub reads through fServices.
        _PubSub.Purge();
        fServices = null;
      }

      if (fViewModel != null)
      {
        fViewModel.Purge();
        fViewModel = null;
      }

      fFactory = null;
      fRevert = null;
    }

    private IPubSub _PubSub
    {
      get { return fServices.PubSub; }
    }

    private IViewService _Viewer
    {
      get { return fServices.Viewer; }
    }

    private INls _Nls
    {
      get { return fServices.Nls; }
    }

    public void StartWith(Common.Commands.CancelCheckout cmd)
    {
      // The factory already initializes the view model with the packages, so StartMessage and the
      // page models are ready before _Initialize and _SetupStartPage read them.
      var view = fFactory.Create(cmd.Packages, _Revert);
      fViewModel = view.ViewModel;
      _Initialize();
      _SetupStartPage(cmd);

      _Viewer.ShowDialog(view);
    }

    private void _Handle(MessagePosted e)
    {
      // Messages of other sagas are ignored, so only this revert's progress shows.
      if (e.Trigger == fId)
        fViewModel.ProgressPageModel.Reset(e.Message);
    }

    private void _Handle(CancelCheckoutDone e)
    {
      _RequestClose();
    }

    private void _Handle(IPendingEvent e)
    {
      // Only pending events that are cancel-done results for this saga's id close the dialog.
      var cancelDone = e as CancelCheckoutDone;
      if (cancelDone != null && e.Trigger == fId)
      {
        _Handle(cancelDone);
      }
    }

    private void _Handle(OperationFailed e)
    {
      fViewModel.ErrorPageModel.Reset(e.Errors);
      fViewModel.ShowErrorPage();
    }

    private void _Revert()
    {
      _StartWithProgressPage(fViewModel.StartMessage);
      // The progress page is shown first, so messages posted while processing reach a page that is
      // already current.
      fRevert.Process(fId, fViewModel.Packages);
    }

    #region Page View Models

    private OneDocPageModel _OneDocPageModel
    {
      get { return fViewModel.OneDocPageModel; }
    }

    private WarningPageModel _WarningPageModel
    {
      get { return fViewModel.WarningPageModel; }
    }

    private ErrorPageModel _ErrorPageModel
    {
      get { return fViewModel.ErrorPageModel; }
    }

    #endregion

    #region Initializing

    private void _Subscribe()
    {
      _PubSub
        .Subscribe<MessagePosted>(_Handle)
        .Subscribe<CancelCheckoutDone>(_Handle)
        .Subscribe<IPendingEvent>(_Handle)
        .Subscribe<OperationFailed>(_Handle);
    }

    private void _Initialize()
    {
      var t = _T();
      var errorNav = new
      {
        Errors = t("Errors"),
        Hint = t("Hint"),
        Close = t("Close")
      };
      _ErrorPageModel.Initialize(errorNav, _RequestClose);
    }

    private Func<string, string> _T()
    {
      // Builds lookup keys by prefix, e.g. "Errors" reads "CancelCheckout_Errors".
      return name => _Nls["CancelCheckout_" + name];
    }

    private void _SetupStartPage(Common.Commands.CancelCheckout cmd)
    {
      if (cmd.IsOneDoc)
      {
        _StartWithOneDocPage();
      }
      else
      {
        _StartWithWarningPage();
      }
    }

    #endregion

    #region Start Page

    private void _StartWithOneDocPage()
    {
      fViewModel.ShowOneDocPage();
    }

    private void _StartWithWarningPage()
    {
      fViewModel.ShowWarningPage();
    }

    private void _StartWithProgressPage(string msg)
    {
      fViewModel.ShowProgressPage(msg);
    }

    #endregion

    private void _RequestClose()
    {
      // The null check makes this a no-op before StartWith or after Dispose has cleared the view
      // model.
      fViewModel?.RaiseRequestClose();
    }
  }
}
