/*
 * Keeps the four page views of the select dialog, the view bound as ContentPage, and the last
 * browser or search view as the source page. Results and progress never become the source page, so
 * ShowSourcePage returns to whichever of browser or search came before them, falling back to the
 * browser view. Title is set from outside and raises change notification. Close only purges.
 */
using System;
using DalveRo.DS.Pages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Select
{
    /// <summary>
    /// Hosts the select dialog's pages (browser, search, results, progress) and switches
    /// ContentPage between them. The browser or search page that was shown last is the source
    /// page a cancelled search returns to.
    /// </summary>
    internal sealed class SelectViewModel : BindableBase, IClosable, IPurgeable
    {
        private IView<BrowserPageModel> fBrowserPage;
        private IView<SearchPageModel> fSearchPage;
        private IView<ResultsPageModel> fResultsPage;
        private IView<ProgressPageModel> fProgressPage;

        private object fCurrentPage;
        /// <summary>
        /// Null until the browser or search page is shown, and again after Purge.
        /// </summary>
        private object fSourcePage;
        private string fTitle;

        public SelectViewModel(IView<BrowserPageModel> browserPage, IView<SearchPageModel> searchPage,
            IView<ResultsPageModel> resultsPage, IView<ProgressPageModel> progressPage)
        {
            fBrowserPage = browserPage;
            fSearchPage = searchPage;
            fResultsPage = resultsPage;
            fProgressPage = progressPage;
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

        /// <summary>
        /// The page models are purged once; a second call finds the pages cleared.
        /// </summary>
        public void Purge()
        {
            // The progress page model is not purged here; its view reference is only dropped
            // below.
            if (fBrowserPage != null)
            {
                BrowserPageModel.Purge();
                SearchPageModel.Purge();
                ResultsPageModel.Purge();
                fBrowserPage = null;
            }
            fSearchPage = null;
            fResultsPage = null;
            fProgressPage = null;
            fCurrentPage = null;
            fSourcePage = null;
        }

        public string Title
        {
            get { return fTitle; }
            set { SetProperty(ref fTitle, value); }
        }

        public object ContentPage
        {
            get { return fCurrentPage; }
            set { SetProperty(ref fCurrentPage, value); }
        }

        public BrowserPageModel BrowserPageModel => fBrowserPage.ViewModel;
        public SearchPageModel SearchPageModel => fSearchPage.ViewModel;
        public ResultsPageModel ResultsPageModel => fResultsPage.ViewModel;
        public ProgressPageModel ProgressPageModel => fProgressPage.ViewModel;

        public void ShowBrowserPage()
        {
            // The assignment runs right to left: the source page is set first, then ContentPage
            // takes the same view.
            ContentPage = fSourcePage = fBrowserPage;
        }

        public void ShowSearchPage()
        {
            ContentPage = fSourcePage = fSearchPage;
        }

        public void ShowResultsPage()
        {
            ContentPage = fResultsPage;
        }

        public void ShowProgressPage(string message)
        {
            // Reset before switching, so the progress page never shows the previous message.
            ProgressPageModel.Reset(message);
            ContentPage = fProgressPage;
        }

        public void ShowSourcePage()
        {
            // Example: browser, then search, then progress returns to search; if only results or
            // progress were shown so far, the source page is null and the browser view is shown.
            ContentPage = fSourcePage ?? fBrowserPage;
        }
    }
}
