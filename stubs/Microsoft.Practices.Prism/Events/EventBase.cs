// Stand-in for Prism 4's EventBase (Microsoft.Practices.Prism.Events), which no registry serves: the
// subscriptions of one event, each with its thread, filter and reference policy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Keeps one event's subscriptions in a list guarded by a lock. _Subscribe adds one and returns
    /// its token, Unsubscribe and _Unsubscribe remove by token or by delegate, and _Publish drops
    /// those whose weakly held target was collected. Publishing copies the list under the lock and
    /// calls handlers outside it, so a handler may subscribe or unsubscribe while it runs.
    /// UI-thread handlers use UiContext, which EventAggregator sets when it creates the event;
    /// while that is null they run on the publishing thread.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Subscription> fSubscriptions = new List<Subscription>();

        internal SynchronizationContext UiContext { get; set; }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (fSubscriptions)
            {
                fSubscriptions.RemoveAll(s => s.Token == token);
            }
        }

        protected SubscriptionToken _Subscribe(Delegate action, Delegate filter, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            var subscription = new Subscription(action, filter, threadOption, keepSubscriberReferenceAlive);
            lock (fSubscriptions)
            {
                fSubscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        protected void _Unsubscribe(Delegate action)
        {
            lock (fSubscriptions)
            {
                fSubscriptions.RemoveAll(s => s.Refers(action));
            }
        }

        /// <summary>
        /// Subscribers whose target was collected are dropped. The others whose filter accepts the
        /// payload run: on this thread, on a pool thread, or posted to the UI thread (here when
        /// there is none); an exception on this thread reaches the publisher.
        /// </summary>
        protected void _Publish(Func<Delegate, bool> accepts, Action<Delegate> invoke)
        {
            Subscription[] subscriptions;
            lock (fSubscriptions)
            {
                fSubscriptions.RemoveAll(s => !s.IsAlive);
                subscriptions = fSubscriptions.ToArray();
            }
            foreach (var subscription in subscriptions)
            {
                Delegate action, filter;
                if (!subscription.TryGet(out action, out filter))
                {
                    continue;
                }
                if (filter != null && !accepts(filter))
                {
                    continue;
                }
                _Dispatch(subscription.ThreadOption, () => invoke(action));
            }
        }

        private void _Dispatch(ThreadOption threadOption, Action run)
        {
            switch (threadOption)
            {
                case ThreadOption.BackgroundThread:
                    Task.Run(run);
                    break;
                case ThreadOption.UIThread:
                    if (UiContext != null)
                    {
                        UiContext.Post(_ => run(), null);
                    }
                    else
                    {
                        run();
                    }
                    break;
                default:
                    run();
                    break;
            }
        }

        /// <summary>
        /// A subscription that does not keep its subscriber alive holds the delegate's target
        /// weakly and rebuilds the delegate for each call; a static method is held as it is.
        /// </summary>
        private sealed class Subscription
        {
            private readonly DelegateReference fAction;
            private readonly DelegateReference fFilter;

            public Subscription(Delegate action, Delegate filter, ThreadOption threadOption, bool keepAlive)
            {
                fAction = new DelegateReference(action, keepAlive);
                fFilter = filter == null ? null : new DelegateReference(filter, keepAlive);
                ThreadOption = threadOption;
                Token = new SubscriptionToken();
            }

            public SubscriptionToken Token { get; private set; }

            public ThreadOption ThreadOption { get; private set; }

            public bool IsAlive
            {
                get { return fAction.Get() != null && (fFilter == null || fFilter.Get() != null); }
            }

            public bool Refers(Delegate action)
            {
                var own = fAction.Get();
                return own != null && own.Equals(action);
            }

            public bool TryGet(out Delegate action, out Delegate filter)
            {
                action = fAction.Get();
                filter = fFilter == null ? null : fFilter.Get();
                return action != null && (fFilter == null || filter != null);
            }
        }

        private sealed class DelegateReference
        {
            private readonly Delegate fStrong;
            private readonly WeakReference fTarget;
            private readonly MethodInfo fMethod;
            private readonly Type fType;

            public DelegateReference(Delegate action, bool keepAlive)
            {
                if (keepAlive || action.Target == null)
                {
                    fStrong = action;
                    return;
                }
                fTarget = new WeakReference(action.Target);
                fMethod = action.Method;
                fType = action.GetType();
            }

            public Delegate Get()
            {
                if (fStrong != null)
                {
                    return fStrong;
                }
                var target = fTarget.Target;
                return target == null ? null : Delegate.CreateDelegate(fType, target, fMethod);
            }
        }
    }
}
