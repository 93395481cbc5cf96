using System;
using System.Threading.Tasks;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Represents a subscription with a <see langword="TPayload"/> event argument whose action
    /// is invoked on a background task.
    /// </summary>
    /// <remarks>
    /// Represents a subscription to an event. When supplied as an <see cref="ISubscriptionToken"/> instance to <see cref="EventBase.Unsubscribe"/>, the subscription
    /// will be removed from the list of event subscribers and will no longer receive
    /// notifications of the event being raised.
    /// </remarks>
    /// <typeparam name="TPayload">
    /// The type of the <see langword="TPayload"/> argument passed to
    /// subscribers by the <see cref="IEventAggregator"/>.
    /// </typeparam>
    public class BackgroundEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        #region constructors

        /// <summary>
        /// Initialize a new instance of <see cref="BackgroundEventSubscription{TPayload}"/>.
        /// </summary>
        /// <param name="actionReference">
        /// A <see cref="IDelegateReference"/> to the <see cref="Action{TPayload}"/> to invoke when the event is published.
        /// </param>
        /// <param name="filterReference">Reference to the <see cref="Predicate{TPayload}"/> used to filter the subscription.</param>
        public BackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
            : base(actionReference, filterReference)
        {
        }

        #endregion

        /// <summary>
        /// The argument is captured by the closure and delivered after Publish may already have
        /// returned; exceptions stay in the task.
        /// </summary>
        public override void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            Task.Run(() => action(argument));
        }


    }
}
