using System;
using System.Threading;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Déclenche l'action dans le thread de l'UI
    /// Represents a dispatched subscription with no event arguments to the event.
    /// </summary>
    /// <remarks>
    /// Represents a subscription to an event. When supplied as an <see cref="ISubscriptionToken"/> instance to <see cref="EventBase.Unsubscribe"/>, the subscription
    /// will be removed from the list of event subscribers and will no longer receive
    /// notifications of the event being raised.
    /// </remarks>
    public class DispatcherEventSubscription : EventSubscription
    {
        #region private members 

        /// <summary>
        /// Context of the thread that must run the action; it must not be null, since InvokeAction
        /// posts to it.
        /// </summary>
        private readonly SynchronizationContext syncContext;

        #endregion private members 

        #region constructors

        /// <summary>
        /// Creates a new <see cref="DispatcherEventSubscription"/> instance.
        /// </summary>
        /// <param name="actionReference"></param>
        /// <param name="context"></param>
        public DispatcherEventSubscription(IDelegateReference actionReference, SynchronizationContext context)
            : base(actionReference)
        {
            this.syncContext = context;
        }

        #endregion

        public override void InvokeAction(Action action)
        {
            // Post is asynchronous: the action runs later on the context's thread, after the
            // publisher continues.
            syncContext.Post((o) => action(), null);
        }
    }
}
