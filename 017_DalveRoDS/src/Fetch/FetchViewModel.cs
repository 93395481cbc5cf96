/*
 * Holds the fetch dialog's state: the localized title and start text, the packages to fetch, the
 * fetch action and the current page. ShowProgressPage sets the current page to the injected
 * progress page view. The saga sets the packages and action through Initialize, and the view calls
 * StartFetch once loaded. RaiseRequestClose fires RequestClose, and Close or Purge drops the
 * references.
 */
using System;
using System.Collections.Generic;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Pages;

namespace DalveRo.DS.Fetch
{
    internal sealed class FetchViewModel : BindableBase, IClosable, IPurgeable
    {
        public FetchViewModel(INls nls, IView<ProgressPageModel> progressPage)
        {
            fProgressPage= progressPage;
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

        #region public properties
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

        public IEnumerable<FetchPackage> Packages { get; private set; }

        public ProgressPageModel ProgressPageModel=> fProgressPage.ViewModel;
        public string StartMessage { get; private set; }
        #endregion

        #region public methods
        public void Initialize(IEnumerable<FetchPackage> pkgs, Action fetch)
        {
            Packages = pkgs;
            // Stored until StartFetch runs it, so Initialize has to be called before the view
            // loads.
            fFetch = fetch;
        }

        public void ShowProgressPage(string message)
        {
            // Message first, then the page swap, so the page appears with the text already set.
            ProgressPageModel.Reset(message);
            ContentPage = fProgressPage;
        }

        public void StartFetch()
        {
            // After Purge fFetch is null, so calling this then throws NullReferenceException.
            fFetch();
        }

        public void Purge()
        {
            fProgressPage = null;
            fCurrentPage= null;
            Packages = null;
            fFetch = null;
        }
        #endregion

        void _Initialize(INls nls)
        {
            Title= nls["Fetch_Title"];
            StartMessage = nls["Fetch_StartFetch"];
        }

        IView<ProgressPageModel> fProgressPage;
        object fCurrentPage;
        Action fFetch;
    }
}
