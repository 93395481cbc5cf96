/*
 * Carries the quick-filter text, which is fixed at construction and read-only from outside.
 */
namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    internal sealed class ApplyQuickFilterRequestedEvent
    {
        public ApplyQuickFilterRequestedEvent(string value)
        {
            FilterValue = value;
        }


        public string FilterValue { get; private set; }
    }
}
