/*
 * Completion event with no extra data beyond PendingEvent's Trigger and ObjectId.
 */
namespace DalveRo.DS.Common.Events
{
	public sealed class CheckinDone : PendingEvent
	{
	}
}
