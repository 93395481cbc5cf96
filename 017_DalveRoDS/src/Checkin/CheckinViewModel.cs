/*
 * Hosts the check-in dialog's three pages and switches ContentPage between the check-in, progress
 * and error views as the saga drives it. It exposes the packages, the dialog title and a start
 * message. It raises RequestClose when the saga asks the dialog to close, and Close and Purge
 * release the page references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Pages;

namespace DalveRo.DS.Checkin
{
    internal sealed class CheckinViewModel : BindableBase, IClosable, IPurgeable
    {
        private IView<CheckinPageModel> fCheckinPage;
        private IView<ProgressPageModel> fProgressPage;
        private IView<ErrorPageModel> fErrorPage;

        /// <summary>
        /// Holds whichever page view is shown; it stays null until the saga picks a page.
        /// </summary>
        private object fCurrentPage;

        public CheckinViewModel(INls nls, IView<CheckinPageModel> checkinPage,
            IView<ProgressPageModel> progressPage, IView<ErrorPageModel> errorPage)
        {
            fCheckinPage = checkinPage;
            fProgressPage = progressPage;
            fErrorPage = errorPage;

            _Initialize(nls);
        }

        public event EventHandler RequestClose;

        public void RaiseRequestClose()
        {
            if (RequestClose != null)
            {
                RequestClose(this, EventArgs.Empty);
            }
        }

        public void Close()
        {
            Purge();
        }

        public void Purge()
        {
            if (fCheckinPage != null)
            {
                // The check-in page model is purged only while its view is still held, so a second
                // Purge does not reach it.
                CheckinPageModel.Purge();
                fCheckinPage = null;
            }

            fProgressPage = null;
            fErrorPage = null;
            fCurrentPage = null;
            Packages = null;
        }

        public string Title { get; private set; }

        public string StartMessage { get; private set; }

        public object ContentPage
        {
            get { return fCurrentPage; }
            set
            {
                if (SetProperty(ref fCurrentPage, value, nameof(ContentPage)))
                {
                    OnPropertyChanged(() => ContentPage);
                }
            }
        }

        public IEnumerable<CheckinPackage> Packages { get; private set; }

        public CheckinPageModel CheckinPageModel
        {
            get { return fCheckinPage.ViewModel; }
        }

        public ProgressPageModel ProgressPageModel
        {
            get { return fProgressPage.ViewModel; }
        }

        public ErrorPageModel ErrorPageModel
        {
            get { return fErrorPage.ViewModel; }
        }

        public void Initialize(IEnumerable<CheckinPackage> pkgs, Action checkin)
        {
            Packages = pkgs;
            fCheckinPage.ViewModel.Initialize(pkgs, checkin);

            // The start message names the package only when there is exactly one. For example, one
            // package named A fills in A, while two or more fill in an empty string.
            var name = pkgs.Count() == 1 ? pkgs.First().Name : string.Empty;
            StartMessage = string.Format(StartMessage, name);
            OnAllPropertiesChanged();
        }

        public void ShowCheckinPage()
        {
            ContentPage = fCheckinPage;
        }

        public void ShowProgressPage(string message)
        {
            // The progress model is reset with the new text before the page switches, so the old
            // message is not shown.
            ProgressPageModel.Reset(message);
            ContentPage = fProgressPage;
        }

        public void ShowErrorPage()
        {
            ContentPage = fErrorPage;
        }

        private void _Initialize(INls nls)
        {
            Title = nls["Checkin_Title"];
            // StartMessage holds the unformatted text until Initialize fills in the package name.
            StartMessage = nls["Checkin_StartCheckin"];
        }
    }
}
