/*
 * Shell module controller that listens on the pub/sub channel for node action requests and shows a
 * modal action dialog for each effective one. The constructor stores its collaborators and
 * subscribes at once, so events published after construction reach _OnNodeActionRequested. The
 * view service builds the dialog, gets the event as the named argument "evt", and shows the view
 * modally with a callback from ViewUtils. Shutdown through the interface forwards to the base
 * class ShutDown.
 */
namespace DalveRo.SP.Module.Shell.Core
{
    #region Using Directives

    using System.Windows;
    using DalveRo.Library.Log;
    using DalveRo.SP.Common.Service;
    using DalveRo.SP.Domain.Search;
    using DalveRo.SP.Domain.Site;
    using DalveRo.SP.Module.Shell.Action;
    using DalveRo.SP.Module.Shell.Event;
    using DalveRo.SP.Shared.Command;
    using DalveRo.SP.View;
    using DalveRo.Wpf.Library.Service;
    using DalveRo.SP.ViewModel;

    #endregion

    using DalveRo.SP.Common.Base;

    internal sealed class ShellController : ModuleControllerBase, IShellController
    {
        #region Fields

        private readonly ISiteManager fSiteManager;
        private readonly ISiteOperator fSiteOperator;
        private readonly ISearchHistoryManager fSearchResultManager;
        private readonly INodeCommandDispatcher fNodeCommandDispatcher;
        private readonly IShellService fShellService;
        private readonly IViewModelFactory fViewModelFactory;

        #endregion

        #region Construction

        public ShellController(IXspServiceProvider xspProvider, 
            IPrismServiceProvider prismProvider, 
            ISiteManager siteManager, 
            ISiteOperator siteOperator,
            ISearchHistoryManager searchResultManager, 
            INodeCommandDispatcher nodeCommandDispatcher,
            IShellService shellService,
            IViewModelFactory viewModelFactory)
            : base(xspProvider, prismProvider)
        {
            fSiteManager = siteManager;
            fSiteOperator = siteOperator;
            fSearchResultManager = searchResultManager;
            fNodeCommandDispatcher = nodeCommandDispatcher;
            fShellService = shellService;
            fViewModelFactory = viewModelFactory;

            _SubscribeEvents();
        }

        #endregion

        #region Evt Handlers

        private void _OnNodeActionRequested(NodeActionRequestedEvent evt)
        {
            // The using block disposes whatever _DisplayContext returns when the dialog call
            // finishes, and it does so even if showing the view throws.
            using (_DisplayContext)
            {
                _ShowNodeActionView(evt);
            }
        }

        #endregion

        #region Dialogs

        private void _ShowNodeActionView(NodeActionRequestedEvent evt)
        {
            // A request that is not effective is dropped quietly, and no view is created for it.
            if (!evt.IsEffective)
            {
                return;
            }

            ActionView view = _ViewService.CreateView<ActionView, IActionViewModel, NodeActionRequestedEvent>("evt", evt);
            _ViewService.ShowDialog(view, ViewUtils.DisposeWindow);
        }

        #endregion

        #region _Members

        private void _SubscribeEvents()
        {
            _PubSub.Subscribe<NodeActionRequestedEvent>(_OnNodeActionRequested);
        }

        #endregion

        #region IShellController Members

        /// <summary>
        /// An explicit implementation that forwards to the inherited ShutDown, so a caller that
        /// holds only IShellController still reaches the base cleanup.
        /// </summary>
        void IShellController.ShutDown()
        {
            ShutDown();
        }
        #endregion
    }
}
