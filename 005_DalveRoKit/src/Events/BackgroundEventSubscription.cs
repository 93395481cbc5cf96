using System;
using System.Threading.Tasks;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Represents a backgrounded subscription with no event arguments to the event.
    /// </summary>
    /// <remarks>
    /// Represents a subscription to an event. When supplied as an <see cref="ISubscriptionToken"/> instance to <see cref="EventBase.Unsubscribe"/>, the subscription
    /// will be removed from the list of event subscribers and will no longer receive
    /// notifications of the event being raised.
    /// </remarks>
    public class BackgroundEventSubscription : EventSubscription
    {
        #region constructors

        /// <summary>
        /// Creates a new <see cref="BackgroundEventSubscription"/> instance.
        /// </summary>
        /// <param name="actionReference"></param>
        public BackgroundEventSubscription(IDelegateReference actionReference)
           : base(actionReference)
        {
        }

        #endregion

        /// <summary>
        /// Runs on the thread pool; the publisher does not wait, and an exception stays in the task
        /// instead of reaching the publisher.
        /// </summary>
        public override void InvokeAction(Action action)
        {
             Task.Run(action);
        }
    }
}
