/*
 * Pairs a settable SubscriptionToken with a method that returns an Action over object arrays.
 */
using System;

namespace DalveRo.Kit.Events
{
    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        Action<object[]> GetExecutionStrategy();
    }
}
