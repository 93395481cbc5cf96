/*
 * Carries the node view model that asked for every root container to be collapsed, as the event's
 * source.
 */
using DalveRo.Wpf.Library.ViewModel;


namespace DalveRo.SP.Event
{
    /// <summary>A collapse all root containers requested event.</summary>
    internal sealed class CollapseAllRootContainersRequestedEvent
    {
        public CollapseAllRootContainersRequestedEvent(IXNodeViewModel source)
        {
            Source = source;
        }

        public IXNodeViewModel Source { get; private set; }
    }
}
