/*
 * Wraps an IEventAggregator behind typed publish and subscribe calls, each routed to the
 * PubSubEvent for the payload type. Chained subscriptions record how to undo themselves, so Purge
 * can drop them all at once.
 */
using System;
using System.Collections.Generic;

namespace DalveRo.Kit.Events
{
    public sealed class PubSub : IPubSub, IPublisher
    {
        /// <summary>
        /// Holds one closure per _Subscribe call, each capturing the token of that subscription.
        /// </summary>
        private List<System.Action> fUnsubscribeActions = new List<System.Action>();
        private IEventAggregator fEventAggregator;

        public PubSub(IEventAggregator eventAggregator)
        {
            this.fEventAggregator = eventAggregator;
        }

        /// <summary>
        /// The alive flag goes straight to the event's Subscribe. Returning this lets subscriptions
        /// be chained.
        /// </summary>
        private PubSub _Subscribe<TEvent>(System.Action<TEvent> subscription, ThreadOption option, bool alive = false)
        {
            var token = this.fEventAggregator.GetEvent<PubSubEvent<TEvent>>().Subscribe(subscription, option, alive);
            this.fUnsubscribeActions.Add(() =>
            {
                // GetEvent gives back the same event object for the type, so the token is found in
                // the list it was added to.
                this.fEventAggregator.GetEvent<PubSubEvent<TEvent>>().Unsubscribe(token);
            });
            return this;
        }

        /// <summary>
        /// The token is not recorded in fUnsubscribeActions, so Purge leaves this subscription
        /// alone and the caller must pass the token to Unsubscribe.
        /// </summary>
        public SubscriptionToken SubscribeOne<TEvent>(System.Action<TEvent> subscription)
        {
           return fEventAggregator.GetEvent<PubSubEvent<TEvent>>().Subscribe(subscription, ThreadOption.PublisherThread);
        }

        public void Unsubscribe<TEvent>(SubscriptionToken token)
        {
            this.fEventAggregator.GetEvent<PubSubEvent<TEvent>>().Unsubscribe(token);
        }

        public IPubSub Subscribe<TEvent>(Action<TEvent> subscription)
        {
            return this._Subscribe(subscription, ThreadOption.PublisherThread);
        }

        public IPubSub SubscribeAlive<TEvent>(Action<TEvent> subscription)
        {
            return this._Subscribe(subscription, ThreadOption.PublisherThread, true);
        }

        public IPubSub SubscribeOnUIthread<TEvent>(Action<TEvent> subscription)
        {
            return this._Subscribe(subscription, ThreadOption.UIThread);
        }
        /**
         * Publish on the current thread
         */
        public IPublisher Publish<TEvent>(TEvent @event)
        {
            this.fEventAggregator.GetEvent<PubSubEvent<TEvent>>().Publish(@event);
            return this;
        }

        /**
         * Publish on the UI thread. It's guaranteed that all UI thread subscribers
         * will see @publishEvent  
         */
        public IPublisher Raise<TEvent>(TEvent publishEvent)
        {
            // When a WPF Application exists, publishing is queued on its dispatcher and this call
            // returns before any subscriber runs. Otherwise it publishes at once on the calling
            // thread.
            if (System.Windows.Application.Current != null)
            {
                Action publication = () => Publish(publishEvent);
                System.Windows.Application.Current.Dispatcher.BeginInvoke(publication);
                return this;
            }
            return Publish(publishEvent);
        }

        public void Purge()
        {
            // After the first run the list is null, so later calls skip everything.
            if (fUnsubscribeActions != null)
            {
                fUnsubscribeActions.ForEach((action) =>
                {
                    // The recorded unsubscribes run in the order the subscriptions were made.
                    action();
                });
                fUnsubscribeActions = null;
                fEventAggregator = null;
            }
        }
        public IPubSub Clone()
        {
            return new PubSub(fEventAggregator);
        }
    }
}
