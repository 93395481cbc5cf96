/*
 * Holds a logger and a pub-sub instance for domain managers. Subclasses publish through
 * _RaiseEvent, and ShutDown calls UnsubscribeAll on that same instance.
 */
using DalveRo.Library;
using DalveRo.Library.Log;

namespace DalveRo.SP.Common.Base
{
    public class DomainManagerBase
    {
        #region Constructor

        protected DomainManagerBase(IXLogger logger, IPubSub pubsub)
        {
            _Logger = logger;
            _PubSub = pubsub;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Virtual so subclasses can add their own teardown; an override that skips the base call
        /// also skips the unsubscribe.
        /// </summary>
        public virtual void ShutDown()
        {
            _PubSub.UnsubscribeAll();
        }

        #endregion

        #region Protected Properties

        protected IXLogger _Logger { get; private set; }

        protected IPubSub _PubSub { get; private set; }

        #endregion

        #region Protected Operations

        protected void _RaiseEvent<TEvent>(TEvent evt)
        {
            _PubSub.Publish(evt);
        }

        #endregion
    }
}
