/*
 * Holds the export dialog's state: the localized title and start text, the packages to export, and
 * the page currently shown. The shown page switches between an injected progress page view and an
 * injected error page view. The saga initializes this model with the packages, then calls
 * ShowProgressPage or ShowErrorPage. RaiseRequestClose fires RequestClose, and Close or Purge
 * drops the page and package references.
 */
using System;
using System.Collections.Generic;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Pages;
using System.Linq;

namespace DalveRo.DS.Export
{
    internal sealed class ExportViewModel : BindableBase, IClosable, IPurgeable
    {
        public ExportViewModel(INls nls, IView<ProgressPageModel> progressPage, IView<ErrorPageModel> errorPage)
        {
            fProgressPage= progressPage;
            fErrorPage = errorPage;
            _Initialize(nls);
        }

        public void Initialize(IEnumerable<ExportPackage> pkgs, Action revert)
        {
            Packages = pkgs;
            // With exactly one package the start text names it; otherwise the placeholder is
            // filled with an empty string. For example, a start text "Exporting {0}" with one
            // package "Maps" becomes "Exporting Maps".
            string display= pkgs.Count() == 1 ? pkgs.First().Name : string.Empty;
            StartMessage = string.Format(StartMessage, display);
            // Raises change notifications for all properties, so bindings pick up Packages and the
            // formatted StartMessage.
            OnAllPropertiesChanged();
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

        #region public properties
        public string Title { get; private set; }
        public string StartMessage { get; private set; }
        public IEnumerable<ExportPackage> Packages { get; private set; }
        public object ContentPage
        {
            get { return fCurrentPage; }
            set
            {
                if (SetProperty(ref fCurrentPage, value))
                    OnPropertyChanged(() => ContentPage);
            }
        }

        public ProgressPageModel ProgressPageModel => fProgressPage.ViewModel;

        public ErrorPageModel ErrorPageModel=> fErrorPage.ViewModel;
        #endregion

        #region public methods
        public void ShowProgressPage(string message)
        {
            // The message is set before the page is swapped in, so the page appears already
            // showing it.
            ProgressPageModel.Reset(message);
            ContentPage = fProgressPage;
        }

        public void ShowErrorPage()
        {
            ContentPage = fErrorPage;
        }

        public void Purge()
        {
            fProgressPage = null;
            fErrorPage = null;
            fCurrentPage= null;
            Packages = null;
        }
        #endregion

        void _Initialize(INls nls)
        {
            Title= nls["Export_Title"];
            StartMessage = nls["Export_StartExport"];
        }

        IView<ProgressPageModel> fProgressPage;
        IView<ErrorPageModel> fErrorPage;
        object fCurrentPage;
    }
}
