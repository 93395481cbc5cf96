/*
 * Snapshot of the first- and last-in-container flags that RenderContext saves before a child is
 * rendered and restores after it.
 */
namespace DalveRo.MD.Dita
{
    sealed class PositionState
    {
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }
    }
}
