/*
 * Routes Prism event-aggregator publish, subscribe and unsubscribe calls through one replaceable
 * provider, so callers keep the extension-method syntax while the behaviour can be swapped. Each
 * method passes its arguments unchanged to the provider held in a static field. That field starts
 * as an EventAggregatorExtensionsProvider and is shared across the whole process, so SetProvider
 * affects every later call from any caller.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Practices.Prism.Events;

namespace DalveRo.Library.Extension
{

  public static class EventAggregatorExtensions
  {

    /// <summary>
    /// Applies only to calls made afterwards; nothing here moves subscriptions already made through
    /// the previous provider.
    /// </summary>
    public static void SetProvider (IEventAggregatorExtensionsProvider provider)
      {
      _provider = provider;
      }

    /// <summary>
    /// Static field initializers run before any member of the class is used, so the default
    /// provider is in place even though this line comes after SetProvider.
    /// </summary>
    private static IEventAggregatorExtensionsProvider _provider = new EventAggregatorExtensionsProvider ();

    public static void Publish<TEvent>(this IEventAggregator eventAggregator, TEvent publishEvent)
      {
      _provider.Publish (eventAggregator, publishEvent);
      }

    public static SubscriptionToken Subscribe<TEvent>(this IEventAggregator eventAggregator,
                                                         Action<TEvent> subscription)
      {
      return _provider.Subscribe (eventAggregator, subscription);
      }



    public static SubscriptionToken Subscribe<TEvent>(this IEventAggregator eventAggregator,
                                                      Action<TEvent> subscription,
                                                      bool keepSubscriberReferenceAlive)
      {
      return _provider.Subscribe (eventAggregator, subscription, keepSubscriberReferenceAlive);

      }


    /// <summary>
    /// The thread option and the optional flags pass straight through, letting callers choose the
    /// delivery thread; keepSubscriberReferenceAlive defaults to false here.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
    public static SubscriptionToken Subscribe<TEvent>(this IEventAggregator eventAggregator,
                                                      Action<TEvent> subscription,
                                                      ThreadOption threadOption,
                                                      bool keepSubscriberReferenceAlive = false,
                                                      Predicate<TEvent> filter = null)
      {

      return _provider.Subscribe (eventAggregator, subscription, threadOption, keepSubscriberReferenceAlive, filter);
      }

    [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
    public static SubscriptionToken SubscribeOnUIthread<TEvent>(this IEventAggregator eventAggregator,
                                                                Action<TEvent> subscription,
                                                                bool keepSubscriberReferenceAlive = false,
                                                                Predicate<TEvent> filter = null)
      {
      // Same as the threadOption overload, with the thread fixed to ThreadOption.UIThread.
      return _provider.Subscribe (eventAggregator, subscription, ThreadOption.UIThread, keepSubscriberReferenceAlive, filter);
      }

    [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
    public static void Unsubscribe<TEvent>(this IEventAggregator eventAggregator, SubscriptionToken token)
      {
      _provider.Unsubscribe<TEvent> (eventAggregator, token);
      }


    public static void Unsubscribe<TEvent>(this IEventAggregator eventAggregator,
                                         Action<TEvent> subscription)
      {
      _provider.Unsubscribe<TEvent> (eventAggregator, subscription);
      }



  }
}
