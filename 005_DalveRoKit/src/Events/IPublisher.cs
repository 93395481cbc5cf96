/*
 * Declares two event-sending calls, each returning the publisher so that calls can chain.
 */
namespace DalveRo.Kit.Events
{
    public interface IPublisher
    {
        IPublisher Publish<TEvent>( TEvent publishEvent );

        IPublisher Raise<TEvent>( TEvent publishEvent );
    }
}
