/*
 * Holds the four pages of the organize dialog and switches which one is shown through ContentPage.
 * The page views are injected once, and their view models are reached through the page properties,
 * which must not be read after Purge has cleared the views. Close purges the clipboard and copy
 * page models and drops every page reference. RaiseRequestClose only signals listeners.
 */
using System;
using DalveRo.DS.Common;
using DalveRo.DS.Pages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Organize
{
    internal sealed class OrganizeViewModel : BindableBase, IClosable, IPurgeable
    {
        private IView<ClipboardPageModel> fClipboardPage;
        private IView<CopyPageModel> fCopyPage;
        private IView<ProgressPageModel> fProgressPage;
        private IView<ErrorPageModel> fErrorPage;

        private object fCurrentPage;
        private string fTitle;

        public OrganizeViewModel(
            INls nls,
            IView<ClipboardPageModel> clipboardPage,
            IView<CopyPageModel> copyPage,
            IView<ProgressPageModel> progressPage,
            IView<ErrorPageModel> errorPage)
        {
            fClipboardPage = clipboardPage;
            fCopyPage = copyPage;
            fProgressPage = progressPage;
            fErrorPage = errorPage;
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
            // Only the clipboard and copy page models are purged. The null checks let Purge run
            // again without purging a page model twice.
            if (fClipboardPage != null)
            {
                ClipboardPageModel.Purge();
                fClipboardPage = null;
            }

            if (fCopyPage != null)
            {
                CopyPageModel.Purge();
                fCopyPage = null;
            }

            fProgressPage = null;
            fErrorPage = null;
            fCurrentPage = null;
        }

        public string Title
        {
            get { return fTitle; }
            set
            {
                if (SetProperty(ref fTitle, value))
                    OnPropertyChanged(() => Title);
            }
        }

        public object ContentPage
        {
            get { return fCurrentPage; }
            set
            {
                // SetProperty returns true only when the page actually changes, so showing the
                // same page twice raises nothing.
                if (SetProperty(ref fCurrentPage, value))
                    OnPropertyChanged(() => ContentPage);
            }
        }

        public ClipboardPageModel ClipboardPageModel
        {
            get { return fClipboardPage.ViewModel; }
        }

        public CopyPageModel CopyPageModel
        {
            get { return fCopyPage.ViewModel; }
        }

        public ProgressPageModel ProgressPageModel
        {
            get { return fProgressPage.ViewModel; }
        }

        public ErrorPageModel ErrorPageModel
        {
            get { return fErrorPage.ViewModel; }
        }

        public void ShowClipboardPage()
        {
            // ContentPage receives the page view object itself rather than its view model.
            ContentPage = fClipboardPage;
        }

        public void ShowCopyPage()
        {
            ContentPage = fCopyPage;
        }

        public void ShowProgressPage(string message)
        {
            // The messages are reset to this single line before the page is shown, so lines from
            // an earlier run do not remain.
            ProgressPageModel.Reset(message);
            ContentPage = fProgressPage;
        }

        public void ShowErrorPage()
        {
            ContentPage = fErrorPage;
        }
    }
}
