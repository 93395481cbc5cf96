/*
 * Holds the My Files dialog's five page views and switches the bound ContentPage among them,
 * storing the views rather than their models. Page models are reached through each view's
 * ViewModel. Showing the files page refills its model first, and showing the progress page resets
 * its message first. Close only purges: the files, check-in and warning models are purged, then
 * every page reference is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.CancelCheckout;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Pages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.MyFiles
{
    /// <summary>
    /// Hosts the My Files dialog's pages: the list of local files, the check-in page, the
    /// cancel-checkout warning, progress and errors.
    /// </summary>
    internal sealed class MyFilesViewModel : BindableBase, IClosable, IPurgeable
    {
        private IView<MyFilesPageModel> fMyFilesPage;
        private IView<DS.Checkin.CheckinPageModel> fCheckinPage;
        private IView<WarningPageModel> fWarningPage;
        private IView<ProgressPageModel> fProgressPage;
        private IView<ErrorPageModel> fErrorPage;
        private object fCurrentPage;

        public MyFilesViewModel(INls nls, IView<MyFilesPageModel> myFilesPage, IView<DS.Checkin.CheckinPageModel> checkinPage,
            IView<WarningPageModel> warningPage, IView<ProgressPageModel> progressPage, IView<ErrorPageModel> errorPage)
        {
            fMyFilesPage = myFilesPage;
            fCheckinPage = checkinPage;
            fWarningPage = warningPage;
            fProgressPage = progressPage;
            fErrorPage = errorPage;
            Title = nls["MyFiles_Title"];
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
            // Guarded on the files view so these three models are purged once; the progress and
            // error models are not purged here.
            if (fMyFilesPage != null)
            {
                MyFilesPageModel.Purge();
                CheckinPageModel.Purge();
                WarningPageModel.Purge();
                fMyFilesPage = null;
            }
            fCheckinPage = null;
            fWarningPage = null;
            fProgressPage = null;
            fErrorPage = null;
            fCurrentPage = null;
        }

        public string Title { get; }

        public object ContentPage
        {
            get { return fCurrentPage; }
            set { SetProperty(ref fCurrentPage, value); }
        }

        /// <summary>
        /// Compares the current page with the progress view object by reference, so it is true only
        /// while that view is the ContentPage.
        /// </summary>
        public bool IsProgressPageActive => fCurrentPage == fProgressPage;

        public MyFilesPageModel MyFilesPageModel => fMyFilesPage.ViewModel;
        public DS.Checkin.CheckinPageModel CheckinPageModel => fCheckinPage.ViewModel;
        public WarningPageModel WarningPageModel => fWarningPage.ViewModel;
        public ProgressPageModel ProgressPageModel => fProgressPage.ViewModel;
        public ErrorPageModel ErrorPageModel => fErrorPage.ViewModel;

        /// <summary>
        /// The list is refilled each time, since check-ins and reverts change the local files.
        /// </summary>
        public void ShowMyFilesPage(IEnumerable<ICacheItem> items)
        {
            // A null list becomes an empty sequence, so the page model always receives something
            // to enumerate.
            MyFilesPageModel.Set(items ?? Enumerable.Empty<ICacheItem>());
            ContentPage = fMyFilesPage;
        }

        public void ShowCheckinPage()
        {
            ContentPage = fCheckinPage;
        }

        public void ShowWarningPage()
        {
            ContentPage = fWarningPage;
        }

        public void ShowProgressPage(string message)
        {
            // Reset before switching, so the page never appears with the previous run's message.
            ProgressPageModel.Reset(message);
            ContentPage = fProgressPage;
        }

        public void ShowErrorPage()
        {
            // The error page model is filled elsewhere; this only switches the bound page.
            ContentPage = fErrorPage;
        }
    }
}
