/*
 * Runs one export as a saga driven by a dialog. StartWith picks the target folder, builds the
 * export dialog through ViewFactory and wires the error page. It then shows the progress page,
 * starts IExport.Process with the saga's own id and shows the dialog modally. Pub/sub events
 * posted while the export runs update the progress page, switch to the error page on failure, or
 * close the dialog when the export is done. The handlers are subscribed in the constructor, so the
 * saga listens before StartWith is called; Dispose purges the pub/sub and the view model and drops
 * the service references.
 */
using System;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Command;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;
using DalveRo.DS.Common;
using DalveRo.DS.Pages;

namespace DalveRo.DS.Export
{
    internal sealed class ExportSaga: IDisposable
    {
        public ExportSaga(ISagaServices services, ViewFactory factory, IExport export, IShellService shell)
        {
            fServices= services;
            fFactory= factory;
            fExport = export;
            fShell = shell;

            _Subscribe();
        }

        public void Dispose()
        {
            // Both null checks let Dispose run twice: a second call finds fServices and fViewModel
            // cleared and skips the purges.
            if (fServices != null)
            {
                _PubSub.Purge();
                fServices = null;
            }

            if (fViewModel != null)
            {
                fViewModel.Purge();
                fViewModel = null;
            }

            fFactory = null;
            fExport = null;
            fShell = null;
        }

        public void StartWith(DalveRo.DS.Common.Commands.Export cmd)
        {
            // Without a folder in the command the user picks one; a cancelled pick ends the saga.
            var folder = string.IsNullOrEmpty(cmd.Folder) ? fShell.SelectFolder() : cmd.Folder;
            if (string.IsNullOrEmpty(folder))
                return;

            IView<ExportViewModel> impView = fFactory.Create(cmd.Packages, _Export);
            // _Initialize and every handler reach the pages through fViewModel, so it is set right
            // after the view is created and before _Initialize runs.
            fViewModel = impView.ViewModel;
            _Initialize();

            // Set before _SetupStartPage, because that call already starts the export and _Export
            // reads fExportFolder.
            fExportFolder = folder;

            _SetupStartPage(cmd);

            _Viewer.ShowDialog(impView);
        }

        #region event handlers
        void _Handle(MessagePosted e)
        {
            // Messages of other sagas are ignored, so only this export's progress shows.
            if (e.Trigger == fId)
                fViewModel.ProgressPageModel.Reset(e.Message);
        }

        void _Handle(ExportDone e)
        {
            _RequestClose();
        }

        // expects trigger to be a pending event
        void _Handle(IPendingEvent e)
        {
            // Only an ExportDone whose trigger is this saga's id is passed on to close the dialog;
            // any other pending event is ignored.
            ExportDone s= e as ExportDone;
            if (s!= null && e.Trigger == fId)
                _Handle(s);
        }

        private void _Handle(OperationFailed e)
        {
            // The error page gets the reported errors before it is shown; its Close button, wired
            // in _Initialize, raises RequestClose.
            fViewModel.ErrorPageModel.Reset(e.Errors);
            fViewModel.ShowErrorPage();
        }
        #endregion

        void _Export()
        {
            // fId travels with the request as its trigger, which is what _Handle(MessagePosted)
            // and _Handle(IPendingEvent) compare against.
            fExport.Process(fId, fViewModel.Packages, fExportFolder);
        }

        #region properties
        private ISagaServices fServices;
        private ViewFactory fFactory;
        IExport fExport;
        IShellService fShell;

        private string fExportFolder;
        /// <summary>
        /// Unique per saga instance through the Guid, so exports running at the same time can tell
        /// their events apart.
        /// </summary>
        private string fId= "ExportSaga_" + Guid.NewGuid();
        private ExportViewModel fViewModel;

        private IPubSub _PubSub => fServices.PubSub;
        private IViewService _Viewer => fServices.Viewer;
        private INls _Nls => fServices.Nls;
        private ErrorPageModel _ErrorPageModel => fViewModel.ErrorPageModel;
        #endregion

        #region initialization
        void _Subscribe()
        {
            _PubSub.Subscribe<MessagePosted>(_Handle)
                    .Subscribe<ExportDone>(_Handle)
                    .Subscribe<IPendingEvent>(_Handle)
                    .Subscribe<OperationFailed>(_Handle);
        }

        // view response initialization
        void _Initialize()
        {
            // Each label is read as Export_ plus its key, e.g. t("Hint") reads
            // _Nls["Export_Hint"].
            Func<string, string> t= _T();
            _ErrorPageModel.Initialize(new
            {
                Errors= t("Errors"),
                Hint = t("Hint"),
                Close= t("Close")
            }, _RequestClose);
        }
        #endregion

        #region helpers
        Func<string, string> _T()
        {
            return delegate(string name)
            {
                return _Nls["Export_" + name];
            };
        }

        void _SetupStartPage(DalveRo.DS.Common.Commands.Export cmd)
        {
            // The progress page is made current before _Export runs, so it is already in place
            // when the export's first MessagePosted arrives.
            _StartWithProgressPage(fViewModel.StartMessage);
            _Export();
        }

        void _StartWithProgressPage(string msg)
        {
            fViewModel.ShowProgressPage(msg);
        }

        void _RequestClose()
        {
            // The null-conditional call makes this do nothing once Dispose has cleared fViewModel.
            fViewModel?.RaiseRequestClose();
        }
        #endregion
    }
}
