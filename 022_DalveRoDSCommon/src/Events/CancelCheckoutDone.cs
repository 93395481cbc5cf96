/*
 * Completion event with no members of its own; it carries only the Trigger and ObjectId inherited
 * from PendingEvent.
 */
namespace DalveRo.DS.Common.Events
{
	public sealed class CancelCheckoutDone : PendingEvent
	{
	}
}
