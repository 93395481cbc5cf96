/*
 * Tests the event bus. PubSub wraps an EventAggregator and its calls chain, while
 * PubSubEvent<Ping> is used directly for weak and background subscriptions. The cases are:
 * delivery on the publishing thread, Purge ending delivery through a clone, a handler removing
 * itself mid-publish, a weak subscriber dropped after garbage collection, and a background
 * subscriber running off the publisher thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using DalveRo.Kit.Events;
using Xunit;

namespace Kit.Tests
{
    // UI-thread subscriptions (SubscribeOnUIthread, Raise) need WPF and are not run here.
    public class PubSubTests
    {
        sealed class Ping { public int N; }

        sealed class Listener
        {
            /// <summary>
            /// Static so the count outlives the Listener instances, including a collected one.
            /// </summary>
            public static int Count;
            public void On(Ping e) => Count++;
        }

        [Fact]
        public void Subscribe_DeliversOnPublisherThread_AndPurgeStopsIt()
        {
            var bus = new PubSub(new EventAggregator());
            var seen = new List<int>();
            int thread = -1;
            // Subscribe and SubscribeAlive return the bus, so they chain. Both handlers get the
            // event in subscription order, which gives 1 then -1.
            bus.Subscribe<Ping>(e => { seen.Add(e.N); thread = Thread.CurrentThread.ManagedThreadId; })
               .SubscribeAlive<Ping>(e => seen.Add(-e.N));

            bus.Publish(new Ping { N = 1 });
            Assert.Equal(new[] { 1, -1 }, seen);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);

            var other = bus.Clone();
            // The clone shares the subscriptions that Purge removes, so publishing on the clone
            // reaches no handler and seen stays at two entries.
            bus.Purge();
            other.Publish(new Ping { N = 2 });
            Assert.Equal(2, seen.Count);
        }

        [Fact]
        public void SubscribeOne_HandlerUnsubscribingItself_FiresOnce()
        {
            var bus = new PubSub(new EventAggregator());
            int calls = 0;
            // Declared first so that the lambda can capture the token returned by SubscribeOne
            // itself.
            SubscriptionToken token = null;
            token = bus.SubscribeOne<Ping>(e => { calls++; bus.Unsubscribe<Ping>(token); });
            int others = 0;
            bus.Subscribe<Ping>(e => others++);

            // Publish returns the bus, so two events go out. The self-removing handler runs for
            // the first only, the other handler for both.
            bus.Publish(new Ping()).Publish(new Ping());

            Assert.Equal(1, calls);
            Assert.Equal(2, others);
            // A null token is expected to be accepted without an exception.
            bus.Unsubscribe<Ping>(null);
        }

        [Fact]
        public void WeakSubscriberIsDropped_KeptAliveOneStays()
        {
            var aggregator = new EventAggregator();
            var evt = aggregator.GetEvent<PubSubEvent<Ping>>();
            Listener.Count = 0;
            // Subscribes through a non-inlined helper so that no local of this method keeps the
            // weak Listener reachable when GC runs.
            var weak = _SubscribeListener(evt, keepAlive: false);
            var alive = _SubscribeListener(evt, keepAlive: true);

            // Collect, wait for finalizers, then collect again, so that the weakly held Listener
            // is gone before the publish.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            evt.Publish(new Ping());

            // Only the kept-alive Listener runs, giving a count of 1, and the dead weak
            // subscription is no longer in the event.
            Assert.Equal(1, Listener.Count);
            Assert.False(evt.Contains(weak));
            Assert.True(evt.Contains(alive));
        }

        [Fact]
        public void BackgroundSubscriber_RunsOffThePublisherThread()
        {
            var evt = new EventAggregator().GetEvent<PubSubEvent<Ping>>();
            var done = new ManualResetEventSlim();
            int thread = Thread.CurrentThread.ManagedThreadId;
            // The final true keeps the closure alive, so it cannot be collected before the
            // background run.
            evt.Subscribe(e => { thread = Thread.CurrentThread.ManagedThreadId; done.Set(); }, ThreadOption.BackgroundThread, true);

            evt.Publish(new Ping());

            // Waits up to five seconds for the background handler before comparing thread ids.
            Assert.True(done.Wait(5000));
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, thread);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SubscriptionToken _SubscribeListener(PubSubEvent<Ping> evt, bool keepAlive)
            => evt.Subscribe(new Listener().On, ThreadOption.PublisherThread, keepAlive);
    }
}
