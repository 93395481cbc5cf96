// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events), which no registry
// serves: one event object per event type, shared by all who ask for it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// UI-thread subscribers of its events run on the UI thread of the thread that created the
    /// aggregator, when that thread has one.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> fEvents = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext fUiContext = UiContext.Capture();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (fEvents)
            {
                EventBase existing;
                if (!fEvents.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType { UiContext = fUiContext };
                    fEvents.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>
    /// Names one subscription, for Unsubscribe.
    /// </summary>
    public sealed class SubscriptionToken
    {
    }
}
