/*
 * Reruns a subclass's configuration step whenever a DataConfigUpdatedEvent is published. The
 * constructor stores the logger, pub-sub and data config, then subscribes. Subclasses implement
 * _ConfigDataCore, read _Logger and _SpDataConfig, and call _ShutDownCore to unsubscribe through
 * the same IPubSub.
 */
using DalveRo.Library;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Base
{
    public abstract class DataManagerBase
    {
        #region Fields

        private readonly IXLogger fLogger;

        private readonly IPubSub fPubSub;

        private readonly ISpDataConfig fSpDataConfig;

        #endregion

        #region Constructor

        protected DataManagerBase(IXLogger logger, IPubSub pubsub, ISpDataConfig spDataConfig)
        {
            fLogger = logger;
            fPubSub = pubsub;
            fSpDataConfig = spDataConfig;
            // The subscription is made from the base constructor, so the handler is registered
            // before any derived constructor body runs.
            _SubscribeEvents();
        }

        #endregion

        #region Protected Operations

        protected void _ShutDownCore()
        {
            fPubSub.UnsubscribeAll();
        }

        #endregion

        #region Abstract Methods

        protected abstract void _ConfigDataCore();

        #endregion

        #region Properties

        protected IXLogger _Logger
        {
            get { return fLogger; }
        }

        protected ISpDataConfig _SpDataConfig
        {
            get { return fSpDataConfig; }
        }

        #endregion

        #region Event Handling Methods

        private void _OnDataConfigUpdated(DataConfigUpdatedEvent evt)
        {
            // Runs on every published DataConfigUpdatedEvent; nothing in the event itself is read.
            _ConfigDataCore();
        }

        #endregion

        #region Private Operations

        private void _SubscribeEvents()
        {
            fPubSub.Subscribe<DataConfigUpdatedEvent>(_OnDataConfigUpdated);
        }

        #endregion
    }
}
