/*
 * Completion event for a properties update; its only data is PendingEvent's Trigger and ObjectId.
 */
namespace DalveRo.DS.Common.Events
{
	public sealed class PropertiesUpdateDone : PendingEvent
	{
	}
}
