using System;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// A subscription without payload that runs its action on the publisher's thread.
    /// </summary>
    public class EventSubscription : IEventSubscription
    {
        private readonly IDelegateReference fActionReference;

        public EventSubscription(IDelegateReference actionReference)
        {
            this.fActionReference = actionReference;
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// Null once the subscriber is gone, so the event can drop the subscription.
        /// </summary>
        public virtual Action<object[]> GetExecutionStrategy()
        {
            var action = this.fActionReference.Target as Action;
            if (action == null) return null;
            return arguments => this.InvokeAction(action);
        }

        public virtual void InvokeAction(Action action)
        {
            action();
        }
    }
}
