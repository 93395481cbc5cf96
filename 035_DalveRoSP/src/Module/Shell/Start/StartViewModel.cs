/*
 * Backs the start screen, which is active from construction until a login-completed event arrives
 * on the pub/sub bus. Its connect command publishes a connection request and shows a configuration
 * error when a handler marks the request as not configured.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Base;
using DalveRo.Wpf.Library.Service;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Common.Event;
using DalveRo.Library;

namespace DalveRo.SP.Module.Shell.Start
{
    internal sealed class StartViewModel : ViewModelBase, IStartViewModel
    {
        #region Fields

        /// <summary>
        /// Used only to show the configuration error box when connecting fails.
        /// </summary>
        readonly IShellService fShellService;

        #endregion

        #region Constructor

        public StartViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IShellService shellService)
            : base(xspProvider, prismProvider)
        {
            fShellService = shellService;

            // Activation, command creation and subscription all run in the constructor, so the
            // screen is active and connectable as soon as it exists.
            _Initialize();
            _InitializeCommands();
            _SubscribeEvents();
        }

        #endregion

        #region IStartViewModel implementation

        public ICommand ConnectCommand { get; private set; }

        #endregion

        #region Privates

        void _OnLoginCompleted(LoginCompletedEvent evt)
        {
            // A finished login deactivates the start screen; the view model never sets it active
            // again.
            IsActive = false;
        }

        void _Connect()
        {
            var evt = new ConnectionRequestedEvent();
            // NotConfigured is read straight after Publish, so it reflects only what handlers set
            // on this same event object before Publish returned.
            _PubSub.Publish(evt);
            if (evt.NotConfigured)
            {
                // The error box gets an empty title; only the localized message is shown.
                fShellService.ErrorBox(L10NService[NlsKey.MsgConfigFailure], "");
            }
        }

        void _Initialize()
        {
            IsActive = true;
        }

        void _InitializeCommands()
        {
            ConnectCommand = new DelegateCommand(_Connect);
        }

        void _SubscribeEvents()
        {
            _PubSub.Subscribe<LoginCompletedEvent>(_OnLoginCompleted);
        }

        #endregion
    }
}
