using DalveRo.Library.Feature;

namespace DalveRo.SP.Module.Shell.Anchor
{
    /// <summary>
    /// The anchor pane of the main view; it starts, resets and shuts down with the main view.
    /// </summary>
    internal interface IAnchorHostViewModel : ILifeCycle
    {
    }
}
