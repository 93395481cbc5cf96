using System;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Query.Docbase;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.DS.Connect
{
    /// <summary>
    /// Represents a saga that helps connect to a Garredex repository.
    /// </summary>
    internal sealed class ConnectSaga : IDisposable
    {
        /// <summary>
        /// Create an instance of ConnectSaga.
        /// </summary>
        /// <param name="services">Services required to execute the Saga.</param>
        /// <param name="data">Configuration data of the saga</param>
        /// <param name="provider">Object used to connect to Garredex</param>
        /// <param name="factory">View instance maker</param>
        public ConnectSaga(ISagaServices services,
            IDocbaseData data, IDocbaseProvider provider,
            ViewFactory factory)
        {
            fServices = services;
            fDocbaseData = data;
            fDocbaseProvider = provider;
            fFactory = factory;
            // Subscribing in the constructor means the handlers are live before StartWith creates
            // the view model; a message arriving earlier would find fViewModel still null.
            _Subscribe();
        }

        /// <summary>
        /// Clean up
        /// </summary>
        public void Dispose()
        {
            //release inner resources
            if (fServices != null)
            {
                // Purging the PubSub through fServices must happen before fServices is cleared,
                // since _PubSub reads through it.
                _PubSub.Purge();
                fServices = null;
            }
            // The view model is purged here as well as by the window's Close, so the page
            // callbacks are cleared on whichever path runs first.
            if (fViewModel != null)
            {
                fViewModel.Purge();
                fViewModel = null;
            }
            fDocbaseData = null;
            fDocbaseProvider = null;
            fFactory = null;
        }

        /// <summary>
        /// Gets the service that publishes and subscribes messages
        /// </summary>
        private IPubSub _PubSub
        {
            get { return fServices.PubSub; }
        }

        /// <summary>
        /// Gets the service that shows the views.
        /// </summary>
        private IViewService _Viewer
        {
            get { return fServices.Viewer; }
        }

        /// <summary>
        /// Gets the service that provides the localized strings.
        /// </summary>
        private INls _Nls
        {
            get { return fServices.Nls; }
        }

        /// <summary>
        /// Starts the operation of the saga.
        /// </summary>
        /// <param name="cmd">Command that starts the saga.</param>
        public void StartWith(DalveRo.DS.Common.Commands.Connect cmd)
        {
            // The view model must be captured before the start page is set up, because every page
            // helper reads through fViewModel.
            var view = fFactory.Create();
            fViewModel = view.ViewModel;
            _SetupStartPage();
            // ShowDialog is called after the first page is chosen, so the window opens already
            // showing connect, login or progress.
            _Viewer.ShowDialog(view);
        }

        #region Event handlers

        /// <summary>
        /// Receives the DocbaseFectehd broadcast message.
        /// </summary>
        /// <param name="e">Message parameter.</param>
        private void _Handle(DocbaseFetched e)
        {
            var page = _LoginPageModel;
            page.Location = e.Location;
            page.Docbroker = e.DocBroker;
            page.HostName = e.HostName;
            page.RepoNames = e.RepoNames;
            // The first repository is preselected, so with a single repository the user only needs
            // to press Login.
            page.RepoName = e.RepoNames.FirstOrEmpty();
            // The callbacks are assigned again because a fetch can arrive from the connect page,
            // where they were never set.
            page.Refresh = _Connect;
            page.Login = _Login;
            fViewModel.ShowLoginPage();
        }

        /// <summary>
        /// Receives the DocbaseUnavailable broadcast message.
        /// </summary>
        /// <param name="e">Message parameter.</param>
        private void _Handle(DocbaseUnavailable e)
        {
            // Setting the error before showing the connect page makes the reason visible as soon
            // as the page appears.
            _ConnectPageModel.Error = e.Message;
            _StartWithConnectPage();
        }

        /// <summary>
        /// Receives the RepositoryConnected boradcast message.
        /// </summary>
        /// <param name="e">Message parameter</param>
        private void _Handle(RepositoryConnected e)
        {
            // The window is asked to close before Dispose clears fViewModel; swapping these two
            // lines would close through a null reference.
            fViewModel.RaiseRequestClose();
            Dispose();
        }

        /// <summary>
        /// Receives the RepositoryUnauthorized broaadcast message.
        /// </summary>
        /// <param name="e">Message parameter</param>
        private void _Handle(RepositoryUnauthorized e)
        {
            // The login page is shown again with the error, leaving the typed values in place for
            // another try.
            _LoginPageModel.Error = e.Message.DfError();
            fViewModel.ShowLoginPage();
        }

        #endregion

        /// <summary>
        /// Connect to the specified location to gather the docbase
        /// configuration.
        /// </summary>
        /// <param name="location">Docbase native URL.</param>
        private void _Connect(String location)
        {
            // A location with no value is ignored, so the current page stays as it is and nothing
            // is fetched.
            if (location.HasValue())
            {
                var msg = _Nls.Emplace("ConnectDocbase_FetchDocbase", location);
                fViewModel.ShowProgressPage(msg);
                fDocbaseProvider.FetchDocbase(location);
            }
        }

        /// <summary>
        /// Called when the login view (page) is executing its command.
        /// </summary>
        /// <param name="data">User input data.</param>
        private void _Login(dynamic data)
        {
            var login = _Nls.Emplace("ConnectDocbase_LoginRepository", data.RepoName);
            fViewModel.ShowProgressPage(login);
            // LoginStarted is published only after the login request has been handed to the
            // provider.
            fDocbaseProvider.LoginRepository(data);
            _PubSub.Publish(new LoginStarted());
        }

        /// <summary>
        /// Gets whether the locaion of the Docbase is set
        /// </summary>
        private bool _HasLocation
        {
            get { return fDocbaseData.Location.HasValue(); }
        }

        /// <summary>
        /// Gets the data model behind the connect page.
        /// </summary>
        private ConnectPageModel _ConnectPageModel
        {
            get { return fViewModel.ConnectPageModel; }
        }

        /// <summary>
        /// Gets the data model behind the login page.
        /// </summary>
        private LoginPageModel _LoginPageModel
        {
            get { return fViewModel.LoginPageModel; }
        }

        /// <summary>
        /// Subscribe to PubSub events
        /// </summary>
        private void _Subscribe()
        {
            // Each Subscribe returns the service, so the four handlers chain; overload resolution
            // chooses the matching _Handle for each message type.
            _PubSub
                .Subscribe<DocbaseFetched>(_Handle)
                .Subscribe<DocbaseUnavailable>(_Handle)
                .Subscribe<RepositoryConnected>(_Handle)
                .Subscribe<RepositoryUnauthorized>(_Handle);
        }

        /// <summary>
        /// Setup the start page.
        /// </summary>
        private void _SetupStartPage()
        {
            // A saved location skips the address prompt and goes straight to the login flow.
            if (_HasLocation)
                _StartWithLoginPage();
            else
                _StartWithConnectPage();
        }

        /// <summary>
        /// Setup the page that needs to show the connect page.
        /// </summary>
        private void _StartWithConnectPage()
        {
            _ConnectPageModel.Connect = _Connect;
            fViewModel.ShowConnectPage();
        }

        /// <summary>
        /// Setup the page that needs to show the login page.
        /// Maybe skip right to connect based on the configuration
        /// of the save docbase (docbroker configured, single repository).
        /// </summary>
        private void _StartWithLoginPage()
        {
            var page = _LoginPageModel;
            page.Initialize(fDocbaseData);
            page.Refresh = _Connect;
            page.Login = _Login;
            // A disconnected page refetches the docbase first; a page that can log in logs in at
            // once; otherwise the user fills in the login page.
            if (page.Disconnected)
                _Connect(fDocbaseData.Location);
            else if (page.CanLogin)
                page.LoginCommand.Execute(null);
            else
                fViewModel.ShowLoginPage();
        }

        private ISagaServices fServices;
        private IDocbaseData fDocbaseData;
        private IDocbaseProvider fDocbaseProvider;
        private ViewFactory fFactory;
        private ConnectViewModel fViewModel;
        /// <summary>
        /// The identifier is unique per saga instance because of the new GUID.
        /// </summary>
        private String fId
            = String.Concat("ConnectDocbaseSaga_", Guid.NewGuid());
    }
}
