/*
 * Exposes localized button and label texts, the logo and a connect command, and tracks whether a
 * login is in progress. Both the command and a RequestConnect event publish a Connect message.
 * IsConnecting turns true on LoginStarted and back to false when the repository is unavailable,
 * unauthorized or connected. Purge releases the hub once.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using Xceed.Wpf.Toolkit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Shell
{
    /** StartPageModel
     *  View-model for StartPage view.
     * implicit instantiated
     */
    internal sealed class StartPageModel : BindableBase, IPurgeable
    {
// constructor/destructor
        public StartPageModel(IServices services, IPubSub pubsub)
        {
            // fPubSub is set first because the connect command and the subscriptions both rely on
            // it.
            fPubSub = pubsub;
            _Initialize(services);
            _InitializeCommands();
            _Subscribe();
        }
// public
        public void Purge()
        {
            // The null check makes repeated Purge calls harmless.
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
        }
        public object Nls { get; private set; }
        public BitmapImage Logo { get; private set; }
        public ICommand ConnectCommand { get; private set; }
        public bool IsConnecting
        {
            get { return fConnecting; }
            set
            {
                if (SetProperty(ref fConnecting, value, nameof(IsConnecting)))
                {
                    OnPropertyChanged(() => IsConnecting);
                }
            }
        }
// private
        #region _Connect
        private void _Connect()
        {
            // Publishing Connect leaves IsConnecting unchanged; it only turns true when a
            // LoginStarted event arrives.
            fPubSub.Publish(new Connect());
        }
        #endregion
        #region event handlers
        private void _Handle(RequestConnect e)
        {
            _Connect();
        }
        private void _Handle(DocbaseUnavailable e)
        {
            IsConnecting = false;
        }
        private void _Handle(RepositoryUnauthorized e)
        {
            IsConnecting = false;
        }
        private void _Handle(LoginStarted e)
        {
            IsConnecting = true;
        }
        /// <summary>
        /// Failure and success events both reset the flag, so any outcome of an attempt ends the
        /// busy state.
        /// </summary>
        private void _Handle(RepositoryConnected e)
        {
            IsConnecting = false;
        }
        #endregion
        #region _Initialize
        private void _Initialize(IServices services)
        {
            INls nls = services.Nls;
            // An anonymous object with two properties, btnConnect and lblConnect, each read from
            // the NLS table by its key.
            Nls = new
            {
                btnConnect = nls["Resman.Shell_StartPage.btnConnect"],
                lblConnect = nls["Resman.Shell_StartPage.lblConnect"]
            };
            // The logo is looked up in the services' image table once, at construction.
            Logo = services.Images["logo"];
        }
        #endregion
        #region _InitializeCommands
        private void _InitializeCommands()
        {
            ConnectCommand = new DelegateCommand(_Connect);
        }
        #endregion
        #region _Subscribe
        private void _Subscribe()
        {
            fPubSub.Subscribe<RequestConnect>(_Handle)
                .Subscribe<DocbaseUnavailable>(_Handle)
                .Subscribe<RepositoryUnauthorized>(_Handle)
                .Subscribe<LoginStarted>(_Handle)
                .Subscribe<RepositoryConnected>(_Handle);
        }
        #endregion
// attributes
        private IPubSub fPubSub;
        private bool fConnecting;
    }
}
