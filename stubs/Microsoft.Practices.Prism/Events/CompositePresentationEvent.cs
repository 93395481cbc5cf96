// Stand-in for Prism 4's CompositePresentationEvent<TPayload> (Microsoft.Practices.Prism.Events),
// which no registry serves: the event of one payload type that publishers and subscribers meet on.
using System;

namespace Microsoft.Practices.Prism.Events
{
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        /// <summary>
        /// Runs on the publisher's thread and holds the subscriber weakly.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null) throw new ArgumentNullException("action");
            return _Subscribe(action, filter, threadOption, keepSubscriberReferenceAlive);
        }

        public void Publish(TPayload payload)
        {
            _Publish(filter => ((Predicate<TPayload>)filter)(payload), action => ((Action<TPayload>)action)(payload));
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            _Unsubscribe(subscriber);
        }
    }
}
