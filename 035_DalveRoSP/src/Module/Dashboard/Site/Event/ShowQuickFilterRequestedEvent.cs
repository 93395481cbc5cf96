/*
 * Carries no data; the type of the event alone signals the request.
 */
namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    internal sealed class ShowQuickFilterRequestedEvent
    {
    }
}
