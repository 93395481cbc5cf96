using DalveRo.Library.Work;

namespace DalveRo.SP.Module.Creation.Event
{
    /// <summary>
    /// Event for file to be selected.
    /// </summary>
    internal sealed class FileSelectedEvent
    {
    }
}
