/*
 * Two-way message: SearchInput is fixed at construction, and a handler reports the outcome by
 * setting Success, which starts false.
 */
namespace DalveRo.SP.Module.Shell.Event
{
    internal sealed class SearchSelectedContainerEvent
    {
        public SearchSelectedContainerEvent(object searchInput)
        {
            SearchInput = searchInput;
        }

        public object SearchInput { get; private set; }

        /* Output
         */
        public bool Success { get; set; }
    }
}
