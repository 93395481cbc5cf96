/*
 * Holds the import dialog's state: the localized title and the page currently shown, chosen among
 * injected import, progress and error page views. Initialize hands the package and the import
 * action to the import page model. The saga then switches pages through the Show methods.
 * RaiseRequestClose fires RequestClose, and Close or Purge purges the import page model and drops
 * all page references.
 */
using System;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Pages;

namespace DalveRo.DS.Import
{
    internal sealed class ImportViewModel : BindableBase, IClosable, IPurgeable
    {
        public ImportViewModel(  INls nls, IView<ImportPageModel> importPage,
                            IView<ProgressPageModel> progressPage, IView<ErrorPageModel> errorPage)
        {
            fImportPage= importPage;
            fProgressPage= progressPage;
            fErrorPage = errorPage;

            _Initialize(nls);
        }

        public event EventHandler RequestClose;

        public void RaiseRequestClose()
        {
            (RequestClose as EventHandler)?.Invoke(this, EventArgs.Empty);
        }

        public void Close()
        {
            Purge();
        }

        #region properties
        public string Title { get; private set; }
        public object ContentPage
        {
            get { return fCurrentPage; }
            set
            {
                if (SetProperty(ref fCurrentPage, value))
                    OnPropertyChanged(() => ContentPage);
            }
        }

        public ImportPageModel ImportPageModel => fImportPage.ViewModel;
        public ProgressPageModel ProgressPageModel => fProgressPage.ViewModel;
        public ErrorPageModel ErrorPageModel=> fErrorPage.ViewModel;
        #endregion

        #region public methods
        public void Initialize(ImportPackage pkg, Action import)
        {
            // Passes the saga's import action on to the import page model together with the
            // package.
            ImportPageModel.Initialize(pkg, import);
        }

        public void ShowImportPage()
        {
            ContentPage = fImportPage;
        }

        public void ShowProgressPage(string message)
        {
            // The message is set before the page is swapped in.
            ProgressPageModel.Reset(message);
            ContentPage = fProgressPage;
        }

        public void ShowErrorPage()
        {
            ContentPage = fErrorPage;
        }

        public void Purge()
        {
            // The null check makes Purge repeatable: on a second call fImportPage is already null,
            // so ImportPageModel, which would dereference it, is not touched.
            if (fImportPage != null)
            {
                ImportPageModel.Purge();
                fImportPage = null;
            }

            fProgressPage = null;
            fErrorPage = null;
            fCurrentPage= null;
        }
        #endregion

        void _Initialize(INls nls)
        {
            Title= nls["Import_Title"];
        }

        IView<ImportPageModel> fImportPage;
        IView<ProgressPageModel> fProgressPage;
        IView<ErrorPageModel> fErrorPage;
        object fCurrentPage;
    }
}
