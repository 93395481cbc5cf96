/*
 * Carries no data; publishing it only signals that a rename was requested.
 */
namespace DalveRo.SP.Search.Event
{
    internal sealed class SearchPlanNameUpdateRequestedEvent
    {
    }
}
