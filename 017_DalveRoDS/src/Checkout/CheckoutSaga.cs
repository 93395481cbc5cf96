/*
 * Runs one checkout dialog. StartWith filters and configures the packages, builds the view, picks
 * the first page and shows it modally, while handlers subscribed on the shared PubSub drive the
 * progress, error and close behaviour. Every handler ignores events whose Trigger differs from
 * this instance's random fId, which is passed to ICheckout.Process so its events can be matched
 * back. The view model must be set in StartWith before any handler or page method uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Command;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;
using DalveRo.DS.Pages;
using CheckoutCommand = DalveRo.DS.Common.Commands.Checkout;

namespace DalveRo.DS.Checkout
{
  internal sealed class CheckoutSaga : IDisposable
  {
    public CheckoutSaga( ISagaServices services, ViewFactory factory, ICheckout checkout )
    {
      fServices = services;
      fFactory = factory;
      fCheckout = checkout;
      _Subscribe();
    }

    /// <summary>
    /// PubSub is purged before fServices is cleared because _PubSub reads through fServices; the
    /// null checks let Dispose run more than once.
    /// </summary>
    public void Dispose()
    {
      if( fServices != null )
      {
        _PubSub.Purge();
        fServices = null;
      }
      if( fViewModel != null )
      {
        fViewModel.Purge();
        fViewModel = null;
      }
      fFactory = null;
      fCheckout = null;
    }

    public void StartWith( CheckoutCommand cmd, CheckoutConfig cfg )
    {
      // Packages with a FilePath are dropped; if none remain, no dialog is shown.
      IEnumerable<CheckoutPackage> pkgs = _SkipEditingItems( cmd.Packages );
      if( pkgs.IsEmpty() ) return;
      _Configure( pkgs, cfg );
      var view = fFactory.Create( pkgs, _Checkout );
      fViewModel = view.ViewModel;
      _Initialize();
      _SetupStartPage( cmd );
      // Shown last, so for a non-configurable command the progress page is already current and
      // Process has already been called when the dialog opens.
      _Viewer.ShowDialog( view, null );
    }

    private void _Handle( MessagePosted e )
    {
      if( e.Trigger != fId ) return;
      var pgModel = fViewModel.ProgressPageModel;
      if( e.Appending ) pgModel.Add( e.Message );
      else pgModel.Reset( e.Message );
    }

    private void _Handle( FinishMessage e )
    {
      if( e.Trigger != fId ) return;
      fViewModel.ProgressPageModel.Pop();
    }

    private void _Handle( CheckoutDone e )
    {
      if( e.Trigger != fId ) return;
      _RequestClose();
    }

    /// <summary>
    /// Any pending event that is a CheckoutDone for this instance closes the dialog the same way as
    /// the direct subscription.
    /// </summary>
    private void _Handle( IPendingEvent e )
    {
      var e2 = e as CheckoutDone;
      if( e2 != null && e.Trigger == fId ) _Handle( e2 );
      return;
    }

    private void _Handle( OperationFailed e )
    {
      // Also ignores failures that arrive before StartWith has created the view model.
      if( e.Trigger != fId || fViewModel == null ) return;
      fViewModel.ErrorPageModel.Reset( e.Errors );
      fViewModel.ShowErrorPage();
    }

    private IEnumerable<CheckoutPackage> _SkipEditingItems( IEnumerable<CheckoutPackage> pkgs )
    {
      // Except yields a distinct set difference, so duplicate packages in the input also collapse
      // to one. ToArray materialises the result once, so the emptiness check, configuration and
      // view creation all walk the same array.
      var skip = pkgs.Where( pkg => pkg.FilePath.HasValue() ).ToArray();
      return pkgs.Except( skip ).ToArray();
    }

    private void _Checkout()
    {
      _StartWithProgressPage( fViewModel.StartMessage );
      fCheckout.Process( fId, fViewModel.Packages );
    }

    private IPubSub _PubSub { get { return fServices.PubSub; } }
    private IViewService _Viewer { get { return fServices.Viewer; } }
    private INls _Nls { get { return fServices.Nls; } }
    private OneDocPageModel _OneDocPageModel { get { return fViewModel.OneDocPageModel; } }
    private MultiDocsPageModel _MultiDocsPageModel { get { return fViewModel.MultiDocsPageModel; } }
    private string fId = "CheckoutSaga_" + Guid.NewGuid();
    private ISagaServices fServices;
    private ViewFactory fFactory;
    private ICheckout fCheckout;
    private CheckoutViewModel fViewModel;

    private void _Subscribe()
    {
      _PubSub
        .Subscribe<MessagePosted>( _Handle )
        .Subscribe<FinishMessage>( _Handle )
        .Subscribe<CheckoutDone>( _Handle )
        .Subscribe<IPendingEvent>( _Handle )
        .Subscribe<OperationFailed>( _Handle );
    }

    private static void _Configure( IEnumerable<CheckoutPackage> pkgs, CheckoutConfig cfg )
    {
      pkgs.ForEach( pkg => { if( pkg.Configurable ) pkg.RootOnly = cfg.RootOnly; } );
    }

    private void _Initialize()
    {
      var t = _T();
      fViewModel.ErrorPageModel.Initialize( new { Errors = t( "Errors" ), Hint = t( "Hint" ), Close = t( "Close" ) }, _RequestClose );
    }

    private Func<string, string> _T()
    {
      // For example "Errors" looks up the key "Checkout_Errors".
      return name => _Nls[ "Checkout_" + name ];
    }

    private void _SetupStartPage( CheckoutCommand cmd )
    {
      if( cmd.Configurable )
      {
        if( cmd.IsOneDoc ) _StartWithOneDocPage();
        else _StartWithMultiDocsPage();
      }
      else _Checkout();
    }

    private void _StartWithOneDocPage()
    {
      fViewModel.ShowOneDocPage();
    }

    private void _StartWithMultiDocsPage()
    {
      fViewModel.ShowMultiDocsPage();
    }

    private void _StartWithProgressPage( string msg )
    {
      fViewModel.ShowProgressPage( msg );
    }

    private void _RequestClose()
    {
      fViewModel?.RaiseRequestClose();
    }
  }
}
