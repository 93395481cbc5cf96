/*
 * Extends IPublisher with subscribing, optionally on the UI thread, and dropping every
 * subscription.
 */
using System;

namespace DalveRo.Library
{
	public interface IPubSub : IPublisher
	{
		void Subscribe<TEvent>(Action<TEvent> subscription);
		
		void SubscribeOnUIthread<TEvent>(Action<TEvent> subscription);
		
		void UnsubscribeAll();
	}
}
