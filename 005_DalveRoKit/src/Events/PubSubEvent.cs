using System;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// An event with a <typeparamref name="TPayload"/> payload, delivered on the publisher's
    /// thread, in the background or on the UI thread as each subscriber asked.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return this.Subscribe(action, threadOption, false);
        }

        /// <summary>
        /// Without keepAlive only a weak reference to the action's target is held, so the
        /// subscription ends when the subscriber is collected.
        /// </summary>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            IDelegateReference filterReference = new DelegateReference(new Predicate<TPayload>(_ => true), true);

            EventSubscription<TPayload> subscription;
            switch (threadOption)
            {
                case ThreadOption.BackgroundThread:
                    subscription = new BackgroundEventSubscription<TPayload>(actionReference, filterReference);
                    break;
                case ThreadOption.UIThread:
                    if (this.SynchronizationContext == null)
                        throw new InvalidOperationException("A UI thread subscription needs the event aggregator to be built on the UI thread.");
                    subscription = new DispatcherEventSubscription<TPayload>(actionReference, filterReference, this.SynchronizationContext);
                    break;
                default:
                    subscription = new EventSubscription<TPayload>(actionReference, filterReference);
                    break;
            }
            return this.InternalSubscribe(subscription);
        }

        public virtual void Publish(TPayload payload)
        {
            this.InternalPublish(payload);
        }
    }
}
