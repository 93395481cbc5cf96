/*
 * Runs one check-in dialog from start to end. StartWith has the factory build the view with
 * _Checkin as its check-in callback and prepares the error page. It then shows the check-in page,
 * or, when the host's add-in implements ICheckinAddin, first asks the add-in to configure the
 * check-in behind a progress page. On check-in, a PreviewCheckin command is published; unless a
 * handler cancels it, the add-in may validate the exported packages before fCheckin.Process runs.
 * Pub-sub events carry progress messages, failures and completion back, and the unique fId ties
 * progress and pending completion events to this instance.
 */
using System;
using System.Linq;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;
using DalveRo.DS.Addin;
using DalveRo.DS.Command;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Host;
using DalveRo.DS.Pages;

namespace DalveRo.DS.Checkin
{
    internal sealed class CheckinSaga : IDisposable
    {
        private ISagaServices fServices;
        private ViewFactory fFactory;
        private ICheckin fCheckin;
        private IHost  fHost;

        private CheckinViewModel fViewModel;

        /// <summary>
        /// Unique per instance. It is sent as Trigger with PreviewCheckin and fCheckin.Process, and
        /// compared against the triggers of incoming events.
        /// </summary>
        private string fId = "CheckinSaga" + Guid.NewGuid();

        public CheckinSaga(ISagaServices services, ViewFactory factory, ICheckin checkin, IHost host)
        {
            fServices = services;
            fFactory = factory;
            fCheckin = checkin;
            fHost = host;

            _Subscribe();
        }

        public void Dispose()
        {
            if (fServices != null)
            {
                // fServices is cleared below, so a second Dispose skips the pub-sub purge, and the
                // cleared fViewModel skips the view model purge.
                _PubSub.Purge();
            }
            if (fViewModel != null)
            {
                fViewModel.Purge();
            }
            fServices = null;
            fViewModel = null;
            fFactory = null;
            fCheckin = null;
            fHost = null;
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

        public void StartWith(DalveRo.DS.Common.Commands.Checkin cmd)
        {
            // The factory already initializes the new view model with the packages, so Packages
            // and the check-in page are ready before the steps below.
            var view = fFactory.Create(cmd.Packages, _Checkin);
            fViewModel = view.ViewModel;

            _Initialize();
            // The start page is chosen before ShowDialog, so the first page shown is either the
            // check-in page or the configuration progress page.
            _SetupStartPage(cmd);

            _Viewer.ShowDialog(view, null);
        }

        #region Event handler

        private void _Handle(MessagePosted e)
        {
            // Messages of other sagas are ignored, so only this check-in's progress shows.
            if (e.Trigger == fId)
                fViewModel.ProgressPageModel.Reset(e.Message);
        }

        private void _Handle(CheckinDone e)
        {
            // Closes the dialog through the view model's RequestClose event.
            _RequestClose();
        }

        private void _Handle(IPendingEvent e)
        {
            var done = e as CheckinDone;
            // Completion can also arrive as a pending event, which closes this dialog only when it
            // is a CheckinDone carrying this saga's id.
            if (done != null && e.Trigger == fId)
            {
                _Handle(done);
            }
        }

        private void _Handle(OperationFailed e)
        {
            // The error list is loaded before the page switch, so the error page shows it at once.
            fViewModel.ErrorPageModel.Reset(e.Errors);
            fViewModel.ShowErrorPage();
        }

        /// <summary>addin.ConfigureCheckin()</summary>
        private void _ConfigureCheckin(ICheckinAddin addin)
        {
            var req = new ConfigureCheckinRequest
            {
                ObjectItems = _ExportData()
            };

            // The long task writes res through the closure. If the add-in call throws, res stays
            // null; _CheckinConfigured then skips Update and just shows the check-in page.
            ConfigureCheckinResponse res = null;
            Action act = () =>
            {
                res = addin.ConfigureCheckin(req);
            };

            // The progress page shows while the add-in call runs on a long-running task, and the
            // result is handled back on the main thread.
            _StartWithProgressPage(_T()("ConfigCheckin"));
            ParallelHelper
                .StartLongTask(act)
                .ContinueOnMainThread(t =>
                {
                    _CheckinConfigured(res);
                });
        }

        private void _CheckinConfigured(ConfigureCheckinResponse res)
        {
            if (res != null)
            {
                _CheckinPageModel.Update(res);
            }
            _StartWithCheckinPage();
        }

        /// <summary>addin.ValidateCheckin(),</summary>
        private void _ValidateCheckin(ICheckinAddin addin)
        {
            var req = new ValidateCheckinRequest
            {
                ObjectItems = _ExportData()
            };

            ValidateCheckinResponse res = null;
            Action act = () =>
            {
                res = addin.ValidateCheckin(req);
            };

            _StartWithProgressPage(_T()("ValidateCheckin"));
            ParallelHelper
                .StartLongTask(act)
                .ContinueOnMainThread(t =>
                {
                    // A validation that did not complete keeps the dialog on the check-in page.
                    if (t.IsFaulted)
                    {
                        _StartWithCheckinPage();
                        return;
                    }
                    _CheckinValidated(res);
                });
        }

        private void _CheckinValidated(ValidateCheckinResponse res)
        {
            var errors = res == null ? null : res.Errors;
            if (errors.IsEmpty())
            {
                _CheckinCore();
            }
            else
            {
                // Each returned item's Error text goes into one OperationFailed. It is handled
                // locally rather than published, which shows the error page.
                var fn = new OperationFailed();
                fn.Add(errors.Select(err => err.Error));
                _Handle(fn);
            }
        }

        private void _Checkin()
        {// Called by view
            // Check-in proceeds only if no preview handler cancelled it.
            if (_PreviewCheckin())
            {
                _ProcessCheckin();
            }
        }

        private bool _PreviewCheckin()
        {
            var packages = fViewModel.Packages;
            var cmd = new PreviewCheckin
            {
                Trigger = fId,
                ObjectIds = packages.Where(pkg => !pkg.SkipPreview)
                                    .Select(pkg => pkg.ObjectId)
                                    .ToArray()
            };

            _PubSub.Publish(cmd);

            // Cancelled is read right after Publish returns, so only handlers that set it during
            // publishing can stop the check-in.
            return !cmd.Cancelled;
        }

        /// <summary>_ValidateCheckin()/_CheckinCore()</summary>
        private void _ProcessCheckin()
        {
            // This is the same add-in test as in _SetupStartPage: without an ICheckinAddin there
            // is no validation step.
            var addin = fHost.Addin as ICheckinAddin;
            if (addin == null)
            {
                _CheckinCore();
            }
            else
            {
                _ValidateCheckin(addin);
            }
        }

        private void _CheckinCore()
        {
            // The progress page is shown before Process starts. Its text then changes through
            // MessagePosted events carrying fId, and completion or failure arrives as events.
            _StartWithProgressPage(fViewModel.StartMessage);
            fCheckin.Process(fId, fViewModel.Packages);
        }

        #endregion

        #region Helper

        private CheckinPageModel _CheckinPageModel
        {
            get { return fViewModel.CheckinPageModel; }
        }

        private ErrorPageModel _ErrorPageModel
        {
            get { return fViewModel.ErrorPageModel; }
        }

        private void _Subscribe()
        {
            // The subscriptions are made in the constructor, before StartWith creates the
            // fViewModel that these handlers use.
            _PubSub
                .Subscribe<MessagePosted>(_Handle)
                .Subscribe<CheckinDone>(_Handle)
                .Subscribe<IPendingEvent>(_Handle)
                .Subscribe<OperationFailed>(_Handle);
        }

        private void _Initialize()
        {
            Func<string, string> T = _T();

            var req = new
            {
                lblErrors = T("Errors"),
                lblHint = T("Hint"),
                btnClose = T("Close")
            };
            // The error page's close button reuses _RequestClose.
            _ErrorPageModel.Initialize(req, _RequestClose);
        }

        private Func<string, string> _T()
        {
            return name => _Nls["Checkin_" + name];
        }

        private void _SetupStartPage(DalveRo.DS.Common.Commands.Checkin cmd)
        {
            var addin = fHost.Addin as ICheckinAddin;
            if (addin == null)
            {
                _StartWithCheckinPage();
            }
            else
            {
                _ConfigureCheckin(addin);
            }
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
            // The null check covers calls made after Dispose has cleared the view model.
            if (fViewModel != null)
            {
                fViewModel.RaiseRequestClose();
            }
        }

        #endregion

        #region Export

        private System.Collections.Generic.IList<System.Collections.Generic.IDictionary<string, object>> _ExportData()
        {
            // Each package exports itself as a dictionary, and the array keeps package order for
            // the add-in requests.
            return fViewModel.Packages.Select(pkg => pkg.Export()).ToArray();
        }

        #endregion
    }
}
