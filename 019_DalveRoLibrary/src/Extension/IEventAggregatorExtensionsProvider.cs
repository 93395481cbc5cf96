/*
 * Declares an injectable set of Prism IEventAggregator operations. It can publish an event object
 * and subscribe with an optional thread choice, strong reference and filter. It can unsubscribe
 * either by the returned token or by the same action delegate.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Practices.Prism.Events;

namespace DalveRo.Library.Extension
{
	public interface IEventAggregatorExtensionsProvider
	{
		void Publish<TEvent>(IEventAggregator eventAggregator, TEvent publishEvent);

		SubscriptionToken Subscribe<TEvent>(IEventAggregator eventAggregator, Action<TEvent> subscription);
		
		SubscriptionToken Subscribe<TEvent>(IEventAggregator eventAggregator, Action<TEvent> subscription, bool keepSubscriberReferenceAlive);
		
		[ SuppressMessage ("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed") ]
		SubscriptionToken Subscribe<TEvent>(
			IEventAggregator eventAggregator,
			Action<TEvent> subscription,
			ThreadOption threadOption,
			bool keepSubscriberReferenceAlive = false,
			Predicate<TEvent> filter = null
			);

		[ SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter") ]
		void Unsubscribe<TEvent>(IEventAggregator eventAggregator, SubscriptionToken token);

		void Unsubscribe<TEvent>(IEventAggregator eventAggregator, Action<TEvent> subscription);
	}
}
