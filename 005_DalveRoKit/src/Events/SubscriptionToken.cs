namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Identifies one subscription; hand it back to Unsubscribe to remove that subscription.
    /// </summary>
    public sealed class SubscriptionToken
    {
    }
}
