/*
 * Runs the My Files dialog from start to finish. StartWith builds the view, wires the page model's
 * checkin and revert callbacks and the error page, shows the file list and opens the dialog
 * modally. Checkin first publishes a preview command. If the host has a checkin addin, it then
 * calls the addin's configure and, after the user confirms, its validate step, each on a long task
 * resumed on the main thread, before handing packages to ICheckin. Revert shows a warning page and
 * then hands packages to IRevert. Done and cancelled events reload the file list, and failures
 * show the error page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Service;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.MyFiles
{
    using Addin;
    using Checkin;
    using CancelCheckout;
    using Command;
    
    using Common;
    using Common.Commands;
    using Common.Events;
    using Common.Packages;
    using Common.Queries;
    using Host;

    /// <summary>
    /// MyFiles : saga orchestration.
    /// </summary>
    sealed class MyFilesSaga : IDisposable
    {
        #region ctor
        /// <summary>
        /// Subscribes to pubsub events right away; the view model those handlers use is only set in
        /// StartWith.
        /// </summary>
        public MyFilesSaga(ISagaServices services, ViewFactory factory, ICheckin checkin, IRevert revert, IHost host)
        {
            fServices = services;
            fFactory = factory;

            fCheckin = checkin;
            fRevert = revert;

            fHost = host;

            _Subscribe();
        }

        public void Dispose()
        {
            // The pubsub is purged before fServices is cleared, because _PubSub reads through
            // fServices.
            if (fServices != null)
            { _PubSub.Purge(); fServices = null; }

            if (fViewModel != null) fViewModel.Purge(); fViewModel = null;

            fFactory = null;

            fCheckin = null;
            fRevert = null;

            fHost = null;
        }
        #endregion
        
        #region Saga

        /// <summary>
        /// The worker must invoke [StartWith] to start saga
        /// </summary>
        public void StartWith(ShowMyFiles cmd)
        {
            var v = fFactory.Create();

            // Order matters here: fViewModel must be set before _Initialize and _SetupStartPage,
            // which reach the page models through it, and ShowDialog comes last.
            fViewModel = v.ViewModel;

            _Initialize();

            _SetupStartPage();

            // show modal view...
            _Viewer.ShowDialog(v);
        }

        private void _Handle(MessagePosted e)
        {
            // Messages only update the dialog while a progress page is shown, so they cannot
            // replace the list, warning or error page; those of other sagas are ignored.
            if (e.Trigger == fId && fViewModel.IsProgressPageActive)
            {
                _StartWithProgressPage(e.Message);
            }
        }

        /// <summary>
        /// Cancelled, checked-in and reverted operations all reload the file list from scratch
        /// through a new FindMyFiles query.
        /// </summary>
        private void _Handle(OperationCancelled e)
        {
            _StartWithMyFilesPage();
        }

        private void _Handle(CheckinDone e)
        {
            _StartWithMyFilesPage();
        }

        private void _Handle(CancelCheckoutDone e)
        {
            _StartWithMyFilesPage();
        }

        /// <summary>
        /// Receives every IPendingEvent and forwards only CheckinDone and CancelCheckoutDone; any
        /// other pending event is ignored.
        /// </summary>
        private void _Handle(IPendingEvent e)
        {
            if (e is CheckinDone)
            {
                _Handle(e as CheckinDone);
                return;
            }
            if (e is CancelCheckoutDone)
            {
                _Handle(e as CancelCheckoutDone);
                return;
            }
        }

        private void _Handle(OperationFailed e)
        {
            // The error page is filled with the errors before it is shown.
            fViewModel.ErrorPageModel.Reset(e.Errors);
            fViewModel.ShowErrorPage();
        }
        
        /// <summary>
        /// Sends the exported package data to the addin on a long task while a progress page shows.
        /// res is captured by the closure and read only in the continuation, after the task ends.
        /// </summary>
        private void _ConfigureCheckin(ICheckinAddin addin, IEnumerable<CheckinPackage> pkgs)
        {
            var req = new DS.Checkin.ConfigureCheckinRequest()
            {
                ObjectItems = _ExportData(pkgs)
            };

            Addin.ConfigureCheckinResponse res = null;

            var f = new Action(() => { res = addin.ConfigureCheckin(req); });

            _StartWithProgressPage(_T()(@"ConfigCheckin"));

            var t = ParallelHelper.StartLongTask(f);

            ParallelHelper.ContinueOnMainThread(t, (_) => { _CheckinConfigured(res); });
        }

        private void _CheckinConfigured(Addin.ConfigureCheckinResponse res)
        {
            // A null response skips the update, but the checkin page is still shown.
            if (res != null)
            {
                _CheckinPageModel.Update(res);
            }

            _StartWithCheckinPage();
        }
        
        private void _ValidateCheckin(ICheckinAddin addin, IEnumerable<CheckinPackage> pkgs)
        {
            var req = new DS.Checkin.ValidateCheckinRequest()
            {
                ObjectItems = _ExportData(pkgs)
            };

            Addin.ValidateCheckinResponse res = null;

            var f = new Action(() => { res = addin.ValidateCheckin(req); });

            _StartWithProgressPage(_T()(@"ValidateCheckin"));

            var t = ParallelHelper.StartLongTask(f);

            ParallelHelper.ContinueOnMainThread(t, (_) => { _CheckinValidated(res, pkgs); });
        }

        private void _CheckinValidated(Addin.ValidateCheckinResponse res, IEnumerable<CheckinPackage> pkgs)
        {
            // When there are validation errors, they are wrapped in an OperationFailed and handled
            // locally. This shows the error page instead of checking in.
            var o = res?.Errors;

            if (o.IsEmpty())
            {
                _CheckinCore(pkgs);
            }
            else
            {
                var v = new OperationFailed();

                v.Add(o.Select(err => err.Error));

                _Handle(v);
            }
        }
        
        private void _Checkin(IEnumerable<MyFileItem> items)
        {
            var o = items.Select(_CreateCheckinPackage).ToArray();

            if (_PreviewCheckin(o))
            {
                _ProcessCheckin(o);
            }
        }

        /// <summary>
        /// When the object info reports descendants, the package is marked as not root-only and
        /// then frozen; otherwise it keeps its defaults.
        /// </summary>
        private CheckinPackage _CreateCheckinPackage(MyFileItem item) 
        {
            var pkg = new CheckinPackage(item.Object, item.FilePath);
            var r = _FindObjectInfo(item.FilePath);

            if (r != null && r.HasDescendant)
            {
                pkg.RootOnly = false;
                pkg.Freeze();
            }

            return pkg;
        }

        private bool _PreviewCheckin(IEnumerable<CheckinPackage> pkgs)
        {
            var cmd = new PreviewCheckin()
            {
                Trigger = fId,
                ObjectIds = pkgs.Select(pkg => pkg.ObjectId).ToArray()
            };

            // Cancelled is read from cmd right after Publish returns, so a subscriber must set it
            // during the publish call to stop the checkin.
            _PubSub.Publish(cmd);

            return !cmd.Cancelled;
        }

        private void _ProcessCheckin(IEnumerable<CheckinPackage> pkgs)
        {
            // this cb is invoked when user click OK, from page
            var c = new Action(() => { _ContinueCheckin(pkgs); });

            // The page gets its packages and the confirm action before either the progress page or
            // the checkin page is shown.
            _CheckinPageModel.Cancellable = false;

            _CheckinPageModel.Initialize(pkgs, c);

            // need extra details from addins?
            var addin = fHost.Addin as ICheckinAddin;
            if (addin != null)
            {
                _ConfigureCheckin(addin, pkgs);
            }
            else
            {
                // just let user to know what's going to happen
                _StartWithCheckinPage();
            }
        }

        /// <summary>
        /// Runs after the user confirms. With an addin, validation comes first and can turn the
        /// checkin into an error page.
        /// </summary>
        private void _ContinueCheckin(IEnumerable<CheckinPackage> pkgs)
        {
            var addin = fHost.Addin as ICheckinAddin;
            if (addin != null)
            {
                _ValidateCheckin(addin, pkgs);
            }
            else
            {
                _CheckinCore(pkgs);
            }
        }

        private void _CheckinCore(IEnumerable<CheckinPackage> pkgs)
        {
            // The name goes into the message only for a single package; for 2 or more packages the
            // format gets an empty string.
            var name = pkgs.Count() == 1 ? pkgs.First().Name : string.Empty;

            var msg = string.Format(_Nls[@"Checkin_StartCheckin"], name);

            _StartWithProgressPage(msg);

            // fId goes along with the packages; MessagePosted events are matched against the same
            // id.
            fCheckin.Process(fId, pkgs);
        }
        
        /// <summary>
        /// Nothing is reverted until the user confirms on the warning page, which invokes f.
        /// </summary>
        private void _Revert(IEnumerable<MyFileItem> items)
        {
            var pkgs = items.Select(_CreateRevertPackage).ToArray();

            var f = new Action(() => { _RevertCore(pkgs); });

            _WarningPageModel.Cancellable = false;

            _WarningPageModel.Initialize(f);

            fViewModel.ShowWarningPage();
        }

        /// <summary>
        /// Same descendant rule as _CreateCheckinPackage, applied to a revert package.
        /// </summary>
        private RevertPackage _CreateRevertPackage(MyFileItem item)
        {
            var pkg = new RevertPackage(item.Object);
            var r = _FindObjectInfo(item.FilePath);

            if (r != null && r.HasDescendant)
            {
                pkg.RootOnly = false;
                pkg.Freeze();
            }

            return pkg;
        }

        private void _RevertCore(IEnumerable<RevertPackage> pkgs)
        {
            var name = pkgs.Count() == 1 ? pkgs.First().Name : string.Empty;

            var msg = string.Format(_Nls[@"CancelCheckout_StartCancelCheckout"], name);

            _StartWithProgressPage(msg);

            fRevert.Process(fId, pkgs);
        }
        #endregion

        #region local
        private ISagaServices fServices;
        private ViewFactory fFactory;
        private MyFilesViewModel fViewModel;
        private ICheckin fCheckin;
        private IRevert fRevert;
        private IHost fHost;

        /// <summary>
        /// Unique per saga instance, so one saga's progress messages are not taken up by another.
        /// </summary>
        private string fId = @"MyFilesSaga_" + Guid.NewGuid().ToString();

        private IPubSub _PubSub { get { return fServices.PubSub; } }
        private IViewService _Viewer { get { return fServices.Viewer; } }
        private INls _Nls { get { return fServices.Nls; } }

        // alias
        private MyFilesPageModel _MyFilesPageModel { get { return fViewModel.MyFilesPageModel; } }
        /// <summary>
        /// Each alias reads through fViewModel, so they hold only after StartWith has set it.
        /// </summary>
        private DS.Checkin.CheckinPageModel _CheckinPageModel { get { return fViewModel.CheckinPageModel; } }
        private DS.CancelCheckout.WarningPageModel _WarningPageModel { get { return fViewModel.WarningPageModel; } }
        private Pages.ProgressPageModel _ProgressPageModel { get { return fViewModel.ProgressPageModel; } }
        private Pages.ErrorPageModel _ErrorPageModel { get { return fViewModel.ErrorPageModel; } }

        private void _Subscribe()
        {
            // CheckinDone and CancelCheckoutDone arrive through the IPendingEvent subscription
            // rather than their own.
            _PubSub
                .Subscribe<MessagePosted>(_Handle)
                .Subscribe<IPendingEvent>(_Handle)
                .Subscribe<OperationFailed>(_Handle)
                .Subscribe<OperationCancelled>(_Handle)
                ;
        }

        private void _Initialize()
        {
            var t = _T();

            // The error page labels use the same prefix, so "Errors" becomes "MyFiles_Errors". The
            // page's close action asks the dialog to close.
            var errNls = new { Errors = t(@"Errors"), Hint = t(@"Hint"), Close = t(@"Close") };

            _MyFilesPageModel.Initialize(_Checkin, _Revert);
            _ErrorPageModel.Initialize(errNls, _RequestClose);
        }
        #endregion

        #region UI
        private Func<string, string> _T()
        {
            return (name) => _Nls[@"MyFiles_" + name];
        }

        private void _SetupStartPage()
        {
            _StartWithMyFilesPage();
        }

        private void _StartWithMyFilesPage()
        {
            // Items are read back from the event right after Publish, so subscribers must fill
            // them during the call.
            var e = new FindMyFiles();

            _PubSub.Publish(e);

            fViewModel.ShowMyFilesPage(e.Items);
        }

        private void _StartWithCheckinPage()
        {
            fViewModel.ShowCheckinPage();
        }

        private void _StartWithProgressPage(string msg)
        {
            fViewModel.ShowProgressPage(msg);
        }

        private void _RequestClose()
        {
            fViewModel.RaiseRequestClose();
        }
        #endregion

        #region misc
        private FindObjectInfo _FindObjectInfo(string path)
        {
            // A query by file path. The event itself is returned, and callers check HasDescendant
            // on it.
            var e = new FindObjectInfo() { FilePath = path };

            _PubSub.Publish(e);

            return e;
        }

        private IList<IDictionary<string, object>> _ExportData(IEnumerable<CheckinPackage> pkgs)
        {
            // Each package becomes one dictionary, in package order, for the addin requests.
            return pkgs.Select(pkg => pkg.Export()).ToArray();
        }
        #endregion

    }
}
