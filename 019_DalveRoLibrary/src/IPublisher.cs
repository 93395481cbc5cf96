/*
 * Declares a generic Publish taking one event object of any type.
 */
namespace DalveRo.Library
{
	public interface IPublisher
	{
		void Publish<TEvent>(TEvent publishEvent);
	}
}
