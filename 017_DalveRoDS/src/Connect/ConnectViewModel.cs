using System;
using DalveRo.DS.Common;
using DalveRo.DS.Pages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Connect
{
    /// <summary>
    /// Represents the data model of the connect Docbase window.
    /// </summary>
    internal sealed class ConnectViewModel
        : BindableBase, IClosable, IPurgeable
    {
        /// <summary>
        /// Create an instance of ConnectViewModel.
        /// </summary>
        /// <param name="nls">Provider of localized strings.</param>
        /// <param name="connectPage">Page to collect Docbase address.</param>
        /// <param name="loginPage">Page to authenticate users.</param>
        /// <param name="progressPage">Page to show something is loading.</param>
        public ConnectViewModel(INls nls,
            IView<ConnectPageModel> connectPage,
            IView<LoginPageModel> loginPage,
            IView<ProgressPageModel> progressPage)
        {
            fConnectPage = connectPage;
            fLoginPage = loginPage;
            fProgressPage = progressPage;
            // The title is read once here and is not refreshed later.
            Title = nls["ConnectDocbase_Title"];
        }

        /// <summary>
        /// Releases the inner resources.
        /// </summary>
        public void Purge()
        {
            // Each page model is purged only while its view reference is still held, so calling
            // Purge again skips those steps.
            if (fConnectPage != null)
            {
                ConnectPageModel.Purge();
                fConnectPage = null;
            }
            if (fLoginPage != null)
            {
                LoginPageModel.Purge();
                fLoginPage = null;
            }
            // The progress page model has no Purge step; only the reference is dropped.
            fProgressPage = null;
            fCurrentPage = null;
        }

        /// <summary>
        /// Raised by the ViewModel when it needs to be closed
        /// outside of user interaction.
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// Notifies the listener that it needs to close
        /// the UI element.
        /// </summary>
        public void RaiseRequestClose()
        {
            // The null-conditional call means raising the event with no window attached does
            // nothing.
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        public void Close()
        {
            // Close only purges; the window itself is closed by the view through RequestClose.
            Purge();
        }

        /// <summary>
        /// Gets the title of the Window.
        /// </summary>
        public String Title { get; private set; }

        /// <summary>
        /// Gets or sets the view that needs to show up. 
        /// </summary>
        public Object ContentPage
        {
            get { return fCurrentPage; }
            set
            {
                if (this.SetProperty(ref fCurrentPage, value))
                    OnPropertyChanged(() => ContentPage);
            }
        }

        /// <summary>
        /// Gets the data model of the connect page.
        /// </summary>
        public ConnectPageModel ConnectPageModel
        {
            // These getters go through the view references, so they throw once Purge has cleared
            // them.
            get { return fConnectPage.ViewModel; }
        }

        /// <summary>
        /// Gets the data model of the login page.
        /// </summary>
        public LoginPageModel LoginPageModel
        {
            get { return fLoginPage.ViewModel; }
        }

        /// <summary>
        /// Gets the data model of the Progress Page.
        /// </summary>
        public ProgressPageModel ProgressPageModel
        {
            get { return fProgressPage.ViewModel; }
        }

        /// <summary>
        /// Set the page that shows the Connect Page.
        /// </summary>
        public void ShowConnectPage()
        {
            ContentPage = fConnectPage;
        }

        /// <summary>
        /// Set the page that shows the login view.
        /// </summary>
        public void ShowLoginPage()
        {
            ContentPage = fLoginPage;
        }

        /// <summary>
        /// Setup the progress page and then show it.
        /// </summary>
        /// <param name="message">Message to show</param>
        public void ShowProgressPage(String message)
        {
            // The progress model is reset before the page swap, so the new message appears
            // together with the page.
            ProgressPageModel.Reset(message);
            ContentPage = fProgressPage;
        }

        private IView<ConnectPageModel> fConnectPage;
        private IView<LoginPageModel> fLoginPage;
        private IView<ProgressPageModel> fProgressPage;
        private Object fCurrentPage;
    }
}
