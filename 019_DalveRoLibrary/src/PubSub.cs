/*
 * Wraps an event aggregator so that every subscription made through it can be undone together:
 * each Subscribe call records a closure holding the aggregator's token, and UnsubscribeAll replays
 * those closures in subscription order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using DalveRo.Library.Extension;

namespace DalveRo.Library {
    public sealed class PubSub : IPubSub, IPublisher {
        private readonly IEventAggregator fEventAggregator;
        /// <summary>
        /// One entry per subscription made through this instance; each closure unsubscribes its own
        /// token.
        /// </summary>
        private readonly List<Action> fUnsubscribeActions = new List<Action>();

        public PubSub(IEventAggregator eventAggregator) {
            fEventAggregator = eventAggregator;
        }

        public void Subscribe<TEvent>(Action<TEvent> subscription) {
            var token = fEventAggregator.Subscribe<TEvent>(subscription);
            fUnsubscribeActions.Add(() => fEventAggregator.Unsubscribe<TEvent>(token));
        }

        public void SubscribeOnUIthread<TEvent>(Action<TEvent> subscription) {
            // Same bookkeeping as Subscribe, so UI-thread subscriptions are also removed by
            // UnsubscribeAll.
            var token = fEventAggregator.SubscribeOnUIthread<TEvent>(subscription);
            fUnsubscribeActions.Add(() => fEventAggregator.Unsubscribe<TEvent>(token));
        }

        public void Publish<TEvent>(TEvent publishEvent) {
            fEventAggregator.Publish<TEvent>(publishEvent);
        }

        public void UnsubscribeAll() {
            fUnsubscribeActions.ForEach(action => action.Invoke());
        }
    }
}
