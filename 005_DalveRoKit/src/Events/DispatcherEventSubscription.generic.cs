using System;
using System.Threading;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Déclenche l'action dans le thread de l'UI
    /// Represents a subscription with a <see langword="typed"/> as an event argument to
    /// the event.
    /// </summary>
    /// <remarks>
    /// Represents a subscription to an event. When supplied as an <see cref="ISubscriptionToken"/> instance to <see cref="EventBase.Unsubscribe"/>, the subscription
    /// will be removed from the list of event subscribers and will no longer receive
    /// notifications of the event being raised.
    /// </remarks>
    /// <typeparam name="TPayload">
    /// The type of the <see langword="typed"/> argument passed to
    /// subscribers by the <see cref="IEventAggregator"/>.
    /// </typeparam>
    public class DispatcherEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        #region Private Members

        /// <summary>
        /// Context of the thread that must run the action; it must not be null, since InvokeAction
        /// posts to it.
        /// </summary>
        private readonly SynchronizationContext syncContext;

        #endregion Private Members


        #region constructors

        /// <summary>
        /// Initialize a new instance of <see cref="DispatcherEventSubscription{TPayload}"/>.
        /// </summary>
        /// <param name="actionReference">
        /// A <see cref="IDelegateReference"/> to the
        /// <see cref="Action{TPayload}"/> to invoke when the event is published.
        /// </param>
        /// <param name="filterReference">
        /// Reference to the <see cref="Predicate{TPayload}"/> used to filter the subscription
        /// </param>
        /// <param name="context"></param>
        public DispatcherEventSubscription(IDelegateReference actionReference, 
            IDelegateReference filterReference,
            SynchronizationContext context)
            : base(actionReference, filterReference)
        {
            this.syncContext = context;
        }

        #endregion constructors

        public override void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            // The argument travels as Post's state object and is cast back to TPayload on the
            // target thread. Delivery is queued, so the publisher does not wait.
            syncContext.Post((o) => action((TPayload)o), argument);
        }
    }

}
