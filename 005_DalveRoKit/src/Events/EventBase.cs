/*
 * Keeps the subscriptions in one list, and subscribe, unsubscribe, lookup and publish all lock on
 * that list itself. Publishing first collects each subscription's execution strategy under the
 * lock, dropping any whose subscriber is gone. It then runs those strategies after releasing the
 * lock, so a handler may subscribe or unsubscribe without deadlock or a changed-collection error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Keeps the subscriptions of one event and publishes to them.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> fSubscriptions = new List<IEventSubscription>();

        /// <summary>
        /// Context that UI-thread subscriptions post to; set by the <see cref="EventAggregator"/>.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        protected SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            // Each subscription gets a fresh token, replacing any it carried, and that token is
            // its only handle for removal.
            eventSubscription.SubscriptionToken = new SubscriptionToken();
            lock (this.fSubscriptions)
            {
                this.fSubscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        /// <summary>
        /// Runs every live subscription; subscribers may unsubscribe while it runs, and those whose
        /// subscriber has been collected are dropped.
        /// </summary>
        protected virtual void InternalPublish(params object[] arguments)
        {
            foreach (var strategy in this.PruneAndReturnStrategies())
            {
                strategy(arguments);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (this.fSubscriptions)
            {
                // Tokens carry no data, so matching is by reference: only the exact token returned
                // on subscribe removes a subscription, and an unknown token removes nothing.
                this.fSubscriptions.RemoveAll(s => s.SubscriptionToken == token);
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (this.fSubscriptions)
            {
                return this.fSubscriptions.Any(s => s.SubscriptionToken == token);
            }
        }

        private List<Action<object[]>> PruneAndReturnStrategies()
        {
            var strategies = new List<Action<object[]>>();
            lock (this.fSubscriptions)
            {
                // Walks backwards so RemoveAt does not shift entries not yet visited, while
                // Insert(0) restores subscription order: for [A, dead B, C] it takes C, drops B,
                // then puts A first, giving [A, C].
                for (var i = this.fSubscriptions.Count - 1; i >= 0; i--)
                {
                    var strategy = this.fSubscriptions[i].GetExecutionStrategy();
                    if (strategy == null)
                    {
                        this.fSubscriptions.RemoveAt(i);
                    }
                    else
                    {
                        strategies.Insert(0, strategy);
                    }
                }
            }
            // The list is a snapshot, so a subscription added while a publish runs is first called
            // on the next publish.
            return strategies;
        }
    }
}
