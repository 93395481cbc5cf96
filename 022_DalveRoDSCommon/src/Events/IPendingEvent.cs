/*
 * Pairs a read-only trigger name with an object id that callers may reassign.
 */
namespace DalveRo.DS.Common.Events
{
    public interface IPendingEvent
    {
        string Trigger { get; }
        string ObjectId { get; set; }
    }
}
