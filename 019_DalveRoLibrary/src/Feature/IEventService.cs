/*
 * Declares one generic method that raises an event object of any type.
 */
namespace DalveRo.Library.Feature
{
	public interface IEventService
	{
		void RaiseEvent<TEvent>(TEvent evt);
	}
}
