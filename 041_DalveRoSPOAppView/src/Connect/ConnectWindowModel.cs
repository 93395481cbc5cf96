/*
 * Window view model that hosts either the connection page or the output page as its Content.
 * Initialize is forwarded to the connection page. Display puts that page in place before showing
 * the window through the launcher. Errors send the user back to the connection page with the
 * message set. PurgeCore purges both pages and the launcher, then drops every reference.
 */
using System;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.App.Connect;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.App.View.Connect
{
    internal sealed class ConnectWindowModel : WindowModelBase, IConnectView
    {
        public ConnectWindowModel(
            INls nls, ConnectPageModel connectPage, OutputPageModel outputPage,
            ILauncher launcher)
        {
            fConnectPage = connectPage;
            fOutputPage = outputPage;
            fLauncher = launcher;
            Nls = nls.Create("Connect");
        }

        //--- WindowModelBase ---//

        protected override void PurgeCore()
        {
            fConnectPage?.Purge();
            fOutputPage?.Purge();
            fLauncher?.Purge();
            fConnectPage = null;
            fOutputPage = null;
            fLauncher = null;
            Nls = null;
            Content = null;
            base.PurgeCore();
        }

        //--- IConnectView override ---//

        public object Nls { get; private set; }

        public object Content { get; private set; }

        public void Initialize(Session session, Action<Session> connect)
        {
            fConnectPage.Initialize(session, connect);
        }

        public bool Display()
        {
            ShowConnectPage();
            // Returns whatever result the launcher reports for the shown window.
            return fLauncher.Show(this);
        }

        public void ShowConnectPage()
        {
            _Show(fConnectPage);
        }

        public void ShowOutputPage(string message)
        {
            fOutputPage.Reset(message);
            _Show(fOutputPage);
        }

        public void ShowError(string error)
        {
            // The error is set before switching pages, so the connection page shows it as soon as
            // it appears.
            fConnectPage.Error = error;
            ShowConnectPage();
        }

        //--- Methods ---//

        private void _Show(object page)
        {
            Content = page;
            // Content's private setter raises no notification, so the change is announced here.
            OnPropertyChanged(() => Content);
        }

        //--- Fields ---//

        private ConnectPageModel fConnectPage;
        private OutputPageModel fOutputPage;
        private ILauncher fLauncher;
    }
}
