/*
 * Runs a single-resource action in two phases over the pub/sub bus. A ResourceActionRequestedEvent
 * gets its version data from the site operator and opens the operation dialog, whose view model
 * then publishes the request. An OperationAcceptedEvent for that request is turned into an
 * ExecuteResourceActionRequest and dispatched through the site operator, unless a display context
 * is in effect and not yet activated.
 */
using System;
using DalveRo.Library.Extension;
using DalveRo.SP.View;
using DalveRo.Wpf.Library.Service;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Domain.Site;
using DalveRo.SP.Message;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Operation.Message;


namespace DalveRo.SP.Module.Operation.Core
{
    #region Core
    internal sealed class OperationController: ModuleControllerBase, IOperationController
    {
        #region Data member
        private readonly ISiteOperator          fSiteOperator;
        private readonly IOperationGroupService fOperationGroupService;
        #endregion


        #region Constructor
        public OperationController(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ISiteOperator siteOperator, IOperationGroupService operationGroupService): base(xspProvider, prismProvider)
        {
            this.fSiteOperator = siteOperator;
            this.fOperationGroupService = operationGroupService;
            this._SubscribeEvents();
        }
        #endregion


        private void _OnResourceActionRequested(ResourceActionRequestedEvent evt)
        {
            // The version query and the dialog both run inside this using block, so the display
            // context is disposed only after ShowDialog returns.
            using(base._DisplayContext)
            {
                // Version data is queried for a one-element array holding just this event's
                // locator and stored on the event for the view model to read.
                evt.VersionData   = this.fSiteOperator.QueryVersionData(new ISpLocator[]{evt.Locator});
                this._ShowOperationView(evt);
            }
        }
        private void _OnOperationAccepted(OperationAcceptedEvent evt)
        {
            // When suppressed, the accepted operation is dropped, not queued.
            if(this._ShouldSDispatchOperation)
            {
                this._DispatchOperation(evt);
            }
        }

        private static ExecuteResourceActionRequest _CreateResourceActionRequest(OperationRequestedEvent evt)
        {
            return new ExecuteResourceActionRequest()
            {
                ActionKey           = evt.ActionKey,
                ActionInfo          = evt.ActionInfo,
                ProgressMonitor     = evt.ProgressMonitor,
                Locators            = evt.Locators
            };
        }
        private bool _ShouldSDispatchOperation
        {
            get
            {
                // True when no display context is in effect, or when one is and its display has
                // been activated.
                return !base._DisplayContextInEffect || base._DisplayActivated;
            }
        }

        private void _SubscribeEvents()
        {
            base._PubSub.Subscribe<ResourceActionRequestedEvent>(this._OnResourceActionRequested);
            base._PubSub.Subscribe<OperationAcceptedEvent>(this._OnOperationAccepted);
        }
        private void _ShowOperationView(ResourceActionRequestedEvent evt)
        {
            // The "evt" key matches the name of OperationViewModel's constructor parameter that
            // receives this event.
            OperationView operationView = base._ViewService.CreateView<OperationView, IOperationViewModel, ResourceActionRequestedEvent>("evt", evt);
            base._ViewService.ShowDialog(operationView, ViewUtils.DisposeWindow);
        }
        private void _DispatchOperation(OperationAcceptedEvent evt)
        {
            IExecuteResourceActionRequest requestMsg = OperationController._CreateResourceActionRequest(evt.SourceEvent);
            this.fSiteOperator.DispatchResourceAction(requestMsg);
        }
        void IOperationController.ShutDown()
        {
            base.ShutDown();
        }
    }
    #endregion
} // namespace DalveRo.SP.Module.Operation.Core
