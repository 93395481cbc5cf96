using System;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// A subscription with a <typeparamref name="TPayload"/> argument that runs its action on
    /// the publisher's thread when its filter accepts the payload.
    /// </summary>
    public class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference fActionReference;
        private readonly IDelegateReference fFilterReference;

        public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
        {
            this.fActionReference = actionReference;
            this.fFilterReference = filterReference;
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// Null once the subscriber or its filter is gone, so the event can drop the subscription.
        /// </summary>
        public virtual Action<object[]> GetExecutionStrategy()
        {
            var action = this.fActionReference.Target as Action<TPayload>;
            var filter = this.fFilterReference.Target as Predicate<TPayload>;
            if (action == null || filter == null) return null;

            return arguments =>
            {
                var payload = arguments != null && arguments.Length > 0 && arguments[0] != null
                    ? (TPayload)arguments[0]
                    : default(TPayload);
                if (filter(payload))
                {
                    this.InvokeAction(action, payload);
                }
            };
        }

        public virtual void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            action(argument);
        }
    }
}
