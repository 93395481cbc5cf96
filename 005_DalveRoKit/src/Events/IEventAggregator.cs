namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Provides a pub/sub mechanism where users can publish and subscribe to events
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        ///     Gets an instance of an event of the type <typeparamref name="TEventType"/>.
        ///     If the event does not exist, a new instance of the event is created.
        /// </summary>
        /// <typeparam name="TEventType">The type of the event to get an instance. This type must derive from 
        ///     <see cref="EventBase"/>.
        /// </typeparam>
        /// <returns>An instance of an event object of the type <typeparamref name="TEventType"/>.</returns>
        TEventType GetEvent<TEventType>() where TEventType: EventBase, new();
    }
}
