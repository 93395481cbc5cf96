/*
 * Runs one import as a saga driven by a dialog. StartWith keeps the package, builds the import
 * dialog through ViewFactory with _Import as the import page's action, wires the error page and
 * shows the dialog modally. The dialog opens on the import page if that page is ready; otherwise
 * it opens on a loading progress page until ImportPageReady switches it over. _Import shows
 * progress and calls IImport.Process with the saga's id. ImportDone refreshes the target folder,
 * may request a selection and closes the dialog, while OperationFailed switches to the error page.
 */
using System;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Command;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;
using DalveRo.DS.Common;
using DalveRo.DS.Pages;

namespace DalveRo.DS.Import
{
    internal sealed class ImportSaga: IDisposable
    {
        public ImportSaga(ISagaServices services, ViewFactory factory, IImport import)
        {
            fServices= services;
            fFactory= factory;
            fImport = import;

            _Subscribe();
        }

        public void Dispose()
        {
            // Guarded so a second Dispose skips the purges.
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
            fImport = null;
            fPackage = null;
        }

        public void StartWith(DalveRo.DS.Common.Commands.Import cmd)
        {
            // Kept in fPackage because _Import passes it to IImport.Process later.
            fPackage = cmd.Package;

            IView<ImportViewModel> impView = fFactory.Create(fPackage, _Import);
            fViewModel = impView.ViewModel;
            // Needs fViewModel already set, since _ErrorPageModel reads it.
            _Initialize();

            _SetupStartPage();

            _Viewer.ShowDialog(impView);
        }

        #region event handlers
        void _Handle(ImportPageReady e)
        {
            // _ImportPageModel reads fViewModel with ?., so it is null before StartWith and after
            // Dispose; then the event is ignored.
            if (_ImportPageModel != null)
                _StartWithImportPage();
        }

        private void _Handle(MessagePosted e)
        {
            // Only this saga's import, started after StartWith, posts under fId; messages of
            // other sagas are ignored.
            if (e.Trigger == fId)
                fViewModel.ProgressPageModel.Reset(e.Message);
        }

        private void _Handle(ImportDone e)
        {
            // The folder is refreshed before the selection request, and a selection is only
            // requested when ImportDone names an id.
            _PubSub.Publish(new RefreshFolder { FolderId= e.FolderId });

            if (e.IdToSelect!= null)
                _PubSub.Publish(new RequestSelection(e.IdToSelect));

            _RequestClose();
        }

        private void _Handle(OperationFailed e)
        {
            fViewModel.ErrorPageModel.Reset(e.Errors);
            fViewModel.ShowErrorPage();
        }
        #endregion

        void _Import()
        {
            // Switches to the progress page with an empty message before processing starts.
            _StartWithProgressPage(string.Empty);
            fImport.Process(fId, fPackage);
        }

        #region properties
        private ISagaServices fServices;
        private ViewFactory fFactory;
        private IImport fImport;

        private string fId= "ImportSaga_" + Guid.NewGuid();
        private ImportViewModel fViewModel;

        private DalveRo.DS.Common.Packages.ImportPackage fPackage;

        private IPubSub _PubSub => fServices.PubSub;
        private IViewService _Viewer => fServices.Viewer;
        private INls _Nls => fServices.Nls;
        private ImportPageModel _ImportPageModel => fViewModel?.ImportPageModel;
        private ProgressPageModel _ProgressPageModel => fViewModel.ProgressPageModel;
        private ErrorPageModel _ErrorPageModel => fViewModel.ErrorPageModel;
        #endregion

        #region initialization
        void _Subscribe()
        {
            _PubSub.Subscribe<ImportPageReady>(_Handle)
                    .Subscribe<MessagePosted>(_Handle)
                    .Subscribe<ImportDone>(_Handle)
                    .Subscribe<OperationFailed>(_Handle);
        }

        void _Initialize()
        {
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
                return _Nls["Import_" + name];
            };
        }

        void _SetupStartPage()
        {
            // If the import page is not ready yet, the localized Import_StartLoad text is shown
            // until ImportPageReady arrives.
            if (_ImportPageModel.IsReady)
                _StartWithImportPage();
            else
                _StartWithProgressPage(_T()("StartLoad"));
        }

        void _StartWithImportPage()
        {
            fViewModel.ShowImportPage();
        }

        void _StartWithProgressPage(string msg)
        {
            fViewModel.ShowProgressPage(msg);
        }

        void _RequestClose()
        {
            fViewModel?.RaiseRequestClose();
        }
        #endregion
    }
}
