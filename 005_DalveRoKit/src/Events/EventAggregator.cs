/*
 * Keeps one event object per event type, created on first request and shared by every later
 * caller. Each new event is given the SynchronizationContext that was current when the aggregator
 * was built.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DalveRo.Kit.Events
{
    public class EventAggregator : IEventAggregator
    {
        #region Private Members

        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        #endregion Private Members

        public EventAggregator()
        {
            // SynchronizationContext.Current is read once, here, so the aggregator should be built
            // on the thread that dispatched subscriptions must run on. It is null on a thread with
            // no context.
            syncContext = SynchronizationContext.Current;
        }

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            // The lock makes check-and-add atomic, so two threads asking for one type get one
            // instance.
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existingEvent))
                {
                    var newEvent = new TEventType
                    {
                        SynchronizationContext = syncContext
                    };
                    events[typeof(TEventType)] = newEvent;
                    return newEvent;
                }
                else
                {
                    return (TEventType)existingEvent;
                }
            }
        }

        private readonly SynchronizationContext syncContext;
    }


}
