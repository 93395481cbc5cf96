using System;
using Autofac;
using DalveRo.Kit.Events;


namespace DalveRo.DS.Taskman
{
    /// <summary>
    /// The ViewFactory creates/resolves all the views.
    /// </summary>
    internal sealed class ViewFactory : IDisposable
    {

        #region Construction

        /// <summary>
        /// Constructs an instance of the ViewFactory class
        /// </summary>
        /// <param name="scope"></param>
        public ViewFactory(ILifetimeScope scope)
        {
            // The scope is kept only as a reference and is not disposed here; its owner controls
            // its lifetime.
            fScope = scope;
            fPubSub = scope.Resolve<IPubSub>();
            _Subscribe();
        }

        #endregion
        #region Disposable

        /// <summary>
        /// Releases the resources consumed by this instance.
        /// </summary>
        public void Dispose()
        {
            fScope = null;
            // Purge is called once and the field cleared, so a second Dispose does nothing.
            if (fPubSub != null) { fPubSub.Purge(); fPubSub = null; }
        }

        #endregion
        #region Events

        /// <summary>
        /// Performs the module subscribtions.
        /// </summary>
        private void _Subscribe()
        { }

        #endregion

        #region Fields

        private ILifetimeScope fScope;
        private IPubSub fPubSub;

        #endregion

    }

}
