/*
 * Extends IPublisher with typed subscribe and unsubscribe calls; three subscribe methods return
 * the hub itself, so calls can chain.
 */
using System;

namespace DalveRo.Kit.Events
{
    public interface IPubSub : IPublisher
    {
        /// <summary>
        /// SubscribeOne is the only subscribe call that returns the token Unsubscribe needs.
        /// </summary>
        SubscriptionToken SubscribeOne<TEvent>( Action<TEvent> subscription );

        void Unsubscribe<TEvent>( SubscriptionToken token );

        //Threading

        IPubSub Subscribe<TEvent>( Action<TEvent> subscription );

        IPubSub SubscribeAlive<TEvent>( Action<TEvent> subscription );

        IPubSub SubscribeOnUIthread<TEvent>( Action<TEvent> subscription );

        void Purge();

        IPubSub Clone();
    }
}
