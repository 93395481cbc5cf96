/*
 * Base class for shell feature controllers that keeps one root container view model and handles a
 * node, command or action only if it belongs under that root. CreateRoot stores the root that the
 * subclass builds, and the checks in ShouldHandleNode, UpdateCommandStates and InvokeAction
 * compare a node's Root against it. UpdateCommandStates and ResetCommandStates set a visibility
 * flag and pass the work to the command provider. InvokeAction refreshes the states in Execute
 * mode before it calls the subclass hook. ShutDown runs the subclass cleanup and then drops the
 * pub/sub subscriptions.
 */
namespace DalveRo.SP.Module.Shell.Base
{
    #region Using Directives

    using System.Collections.Generic;
    using DalveRo.Library;
    using DalveRo.Library.Log;
    using DalveRo.SP.Common.Service;
    using DalveRo.SP.ViewModel;
    using DalveRo.Wpf.Library.Command;
    using DalveRo.Wpf.Library.Service;
    using DalveRo.Wpf.Library.ViewModel;

    #endregion

    internal class ShellFeatureControllerBase
    {
        #region Fields

        private readonly IXspServiceProvider fXspProvider;
        private readonly IPrismServiceProvider fPrismService;
        private readonly ICommandProvider fCommandProvider;
        
        #endregion

        #region Construction

        protected ShellFeatureControllerBase(
            IXspServiceProvider xspProvider, 
            IPrismServiceProvider prismProvider, 
            IViewModelProvider viewModelProvider, 
            ICommandProvider commandProvider)
        {
            fXspProvider = xspProvider;
            fPrismService = prismProvider;
            // The handle is kept in its own property so ShutDown can unsubscribe and then null it,
            // and a second ShutDown skips the unsubscribe.
            _PubSub = prismProvider.PubSub;
            _ViewModelProvider = viewModelProvider;
            fCommandProvider = commandProvider;
        }

        #endregion

        #region Commands

        public IEnumerable<ICommandViewModel> CommandCollection
        {
            get { return fCommandProvider.ActiveCommands; }
        }

        #endregion

        #region Public Members

        public IXContainerViewModel CreateRoot()
        {
            _RootViewModel = _CreateRootViewModelCore();
            return _RootViewModel;
        }

        /// <summary>
        /// A null node is rejected; any other node passes only if its Root is the root stored by
        /// CreateRoot.
        /// </summary>
        public bool ShouldHandleNode(IXNodeViewModel node)
        {
            return node != null && node.Root == _RootViewModel;
        }

        public bool UpdateCommandStates(IXNodeViewModel target, CommandMode mode)
        {
            // The flag is set even when the target belongs to another root, so the collection
            // counts as visible until ResetCommandStates clears it.
            _IsCommandCollectionVisible = true;
            bool fromThisRoot = _FromThisRoot(target);
            if (fromThisRoot)
            {
                fCommandProvider.RefreshCommandStates(target, mode);
            }

            return fromThisRoot;
        }

        public void ResetCommandStates()
        {
            _IsCommandCollectionVisible = false;
            fCommandProvider.ResetCommandStates();
        }

        public bool InvokeAction(IXNodeViewModel node, int actionKey)
        {
            // The subclass action runs only for nodes under this root, after their command states
            // are refreshed in Execute mode, and the caller gets the same boolean back.
            bool result = UpdateCommandStates(node, CommandMode.Execute);
            if (result)
            {
                _InvokeActionCore(node, actionKey);
            }

            return result;
        }

        public void Reset()
        {
            _ResetCore();
        }

        public bool ShuttingDown { get; private set; }

        /// <summary>
        /// Subclass cleanup runs while _PubSub is still set, so it can still publish; the handle is
        /// cleared afterwards.
        /// </summary>
        public void ShutDown()
        {
            _ShutDownCore();
            if (_PubSub != null)
            {
                _PubSub.UnsubscribeAll();
                _PubSub = null;
            }
        }
        #endregion

        #region _Members

        /// <summary>
        /// The default returns null; subclasses override this to build the root that every root
        /// check compares against.
        /// </summary>
        protected virtual IXContainerViewModel _CreateRootViewModelCore()
        {
            return null;
        }

        protected virtual void _InvokeActionCore(IXNodeViewModel node, int actionKey)
        {
            
        }

        protected virtual void _ResetCore()
        {
            
        }

        protected virtual void _ShutDownCore()
        {
            
        }

        protected IXContainerViewModel _RootViewModel { get; set; }
        protected bool _IsCommandCollectionVisible { get; private set; }

        protected IXspServiceProvider XspProvider
        {
            get { return fXspProvider; }
        }

        protected IXLogger _Logger
        {
            get { return fXspProvider.Logger; }
        }

        protected IL10NService _L10NService
        {
            get { return fXspProvider.Display; }
        }

        protected IPubSub _PubSub { get; private set; }

        protected IViewService _ViewService
        {
            get { return fPrismService.ViewService; }
        }

        protected IViewModelProvider _ViewModelProvider { get; private set; }

        protected ICommandProvider _CommandProvider
        {
            get { return fCommandProvider; }
        }

        protected T _RaiseEvent<T>(T evt)
        {
            _PubSub.Publish(evt);
            return evt;
        }

        /// <summary>
        /// Compares by reference, so a node under a different root object is rejected even if the
        /// two roots compare equal.
        /// </summary>
        protected bool _FromThisRoot(IXNodeViewModel node)
        {
            return node != null && ReferenceEquals(_RootViewModel, node.Root);
        }
        #endregion
    }
}
