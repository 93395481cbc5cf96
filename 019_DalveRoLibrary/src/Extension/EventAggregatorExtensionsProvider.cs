/*
 * Forwards publish, subscribe and unsubscribe calls to the Prism event aggregator, keyed only by
 * payload type, so callers never declare their own event classes. Each method asks the given
 * aggregator for CompositePresentationEvent<TEvent> and delegates to it. A publish of TEvent
 * therefore reaches only handlers subscribed with the same TEvent, and a token or delegate must be
 * unsubscribed under that same TEvent. The aggregator argument is not checked, so a null one fails
 * at the GetEvent call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Practices.Prism.Events;

namespace DalveRo.Library.Extension
{
  public class EventAggregatorExtensionsProvider : IEventAggregatorExtensionsProvider
  {
    [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
    public void Publish<TEvent>( IEventAggregator eventAggregator, TEvent publishEvent )
    {
      // Publish reaches earlier subscribers only if the aggregator returns the same event instance
      // for this type that Subscribe used.
      var aggregatorEvent = eventAggregator.GetEvent<CompositePresentationEvent<TEvent>>();
      aggregatorEvent.Publish( publishEvent );
    }

    [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
    public SubscriptionToken Subscribe<TEvent>( IEventAggregator eventAggregator, Action<TEvent> subscription )
    {
      var aggregatorEvent = eventAggregator.GetEvent<CompositePresentationEvent<TEvent>>();
      return aggregatorEvent.Subscribe( subscription );
    }

    [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
    public SubscriptionToken Subscribe<TEvent>( IEventAggregator eventAggregator, Action<TEvent> subscription, bool keepSubscriberReferenceAlive )
    {
      var aggregatorEvent = eventAggregator.GetEvent<CompositePresentationEvent<TEvent>>();
      return aggregatorEvent.Subscribe( subscription, keepSubscriberReferenceAlive );
    }

    [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
    [SuppressMessage( "Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed" )]
    public SubscriptionToken Subscribe<TEvent>( IEventAggregator eventAggregator, Action<TEvent> subscription, ThreadOption threadOption, bool keepSubscriberReferenceAlive = false, Predicate<TEvent> filter = null )
    {
      var aggregatorEvent = eventAggregator.GetEvent<CompositePresentationEvent<TEvent>>();
      return aggregatorEvent.Subscribe( subscription, threadOption, keepSubscriberReferenceAlive, filter );
    }

    [SuppressMessage( "Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter" )]
    [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
    public void Unsubscribe<TEvent>( IEventAggregator eventAggregator, SubscriptionToken token )
    {
      var aggregatorEvent = eventAggregator.GetEvent<CompositePresentationEvent<TEvent>>();
      aggregatorEvent.Unsubscribe( token );
    }

    [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
    public void Unsubscribe<TEvent>( IEventAggregator eventAggregator, Action<TEvent> subscription )
    {
      var aggregatorEvent = eventAggregator.GetEvent<CompositePresentationEvent<TEvent>>();
      aggregatorEvent.Unsubscribe( subscription );
    }
  }
}
