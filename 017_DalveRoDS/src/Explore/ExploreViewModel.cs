/*
 * Holds the explore dialog's search and browser page views and switches the bound ContentPage
 * between them, storing the views themselves rather than their models. Each page model is reached
 * through its view's ViewModel. The title comes from the localized strings when the model is
 * constructed. Showing the browser page first hands it the search page's sources. Close only
 * purges: both page models are purged, then every page reference is dropped.
 */
using System;
using DalveRo.DS.Common;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Explore
{
    /// <summary>
    /// Hosts the explore dialog's search page and its source picker (browser page).
    /// </summary>
    internal sealed class ExploreViewModel : BindableBase, IClosable, IPurgeable
    {
        private IView<SearchPageModel> fSearchPage;
        private IView<BrowserPageModel> fBrowserPage;
        private object fCurrentPage;

        public ExploreViewModel(INls nls, IView<SearchPageModel> searchPage, IView<BrowserPageModel> browserPage)
        {
            fSearchPage = searchPage;
            fBrowserPage = browserPage;
            Title = nls["Explore_Title"];
        }

        public event EventHandler RequestClose;

        public void RaiseRequestClose()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        public void Close()
        {
            Purge();
        }

        public void Purge()
        {
            // The guard on the search view means the two page models are purged once; a second
            // Purge only clears references that are already null.
            if (fSearchPage != null)
            {
                SearchPageModel.Purge();
                BrowserPageModel.Purge();
                fSearchPage = null;
            }
            fBrowserPage = null;
            fCurrentPage = null;
        }

        public string Title { get; }

        public object ContentPage
        {
            get { return fCurrentPage; }
            set { SetProperty(ref fCurrentPage, value); }
        }

        public SearchPageModel SearchPageModel => fSearchPage.ViewModel;
        public BrowserPageModel BrowserPageModel => fBrowserPage.ViewModel;

        public void ShowSearchPage()
        {
            // ContentPage holds the view object, so the bound content is the page control itself.
            ContentPage = fSearchPage;
        }

        /// <summary>
        /// The picker starts from the sources the search page holds.
        /// </summary>
        public void ShowBrowserPage()
        {
            BrowserPageModel.Initialize(SearchPageModel.Sources);
            ContentPage = fBrowserPage;
        }
    }
}
