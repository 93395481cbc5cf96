/*
 * Backs the operation dialog: it takes the requested resource action, publishes it as an
 * OperationRequestedEvent for the inline view manager, and closes the dialog either when a
 * CommandDoneEvent arrives or when the manager's CloseCommand runs. On a completed command it
 * records the resource's absolute URL as the result on the original event, which the controller
 * passed in.
 */
using System;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Wpf.Library.Service;
using DalveRo.SP.Event;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Display;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using Microsoft.Practices.Prism.Commands;


namespace DalveRo.SP.Module.Operation.Core
{
    internal sealed class OperationViewModel: ViewModelBase, IOperationViewModel
    {
        #region Private
        private readonly ResourceActionRequestedEvent   fResultEvent;
        private readonly IInlineViewManager             fViewManager;
        #endregion


        #region Public
        public string                                   DialogTitle                         { get; private set; }
        public IInlineViewManager                       ViewManager
        {
            get
            {
                return this.fViewManager;
            }
        }
        #endregion


        #region Constructor
        public OperationViewModel(IXspServiceProvider xspProvider, PrismServiceProvider prismProvider, IInlineViewManager viewManager, ResourceActionRequestedEvent evt): base(xspProvider, prismProvider)
        {
            this.fViewManager = viewManager;
            this.fResultEvent = evt;

            // Once construction ends, the manager's close paths and any CommandDoneEvent reach
            // this view model.
            this._SubscribeEvents();
            this._InitializeCommands();
            this._InitializeView();
        }
        #endregion

        #region ViewModelBase Override
        protected override void _InitializeCore()
        {
            this._ExecuteOperation();
        }
        public override bool StartClosing()
        {
            // Shuts down this view model and the inline view manager before the base decides
            // whether closing may proceed.
            base.ShutDown();
            this.fViewManager.ShutDown();
            return base.StartClosing();
        }
        #endregion


        #region Routing
        private void _OnCommandDone(CommandDoneEvent evt)
        {
            // Any CommandDoneEvent closes the dialog whatever its action key; the result is the
            // single locator's absolute URL.
            this.fResultEvent.Result = this.fResultEvent.Locator.AbsoluteUrl;
            this._RequestClose();
        }
        #endregion


        #region Subroutine
        private void _SubscribeEvents()
        {
            base._PubSub.Subscribe<CommandDoneEvent>(this._OnCommandDone);
        }
        private void _InitializeCommands()
        {
            this.fViewManager.CloseCommand = new DelegateCommand(this._RequestClose);
        }
        private void _InitializeView()
        {
            this.DialogTitle = this.fResultEvent.DialogTitle;
        }
        private void _ExecuteOperation()
        {
            ResourceActionRequestedEvent currEvent = this.fResultEvent;
            this._PubSub.Publish<OperationRequestedEvent>(new OperationRequestedEvent()
                                                          {
                                                              ActionKey         = currEvent.Actionkey,
                                                              Locators          = currEvent.Locator.AsCollection(),
                                                              VersionData       = currEvent.VersionData,
                                                              VersionMode       = currEvent.VersionData.VersionMode
                                                          });
        }
        private void _RequestClose()
        {
            // The close notification comes first, then this view model shuts down.
            _NotifyClose();
            this.ShutDown();
        }
        #endregion
    }
} // namespace DalveRo.SP.Module.Operation.Core
