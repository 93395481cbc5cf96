/*
 * Carries no data; the plan list publishes it to signal a changed or refreshed selection.
 */
namespace DalveRo.SP.Search.Event
{
    internal sealed class SearchPlanSelectedEvent
    {
    }
}
