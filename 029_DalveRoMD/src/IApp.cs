using System.Runtime.InteropServices;

namespace DalveRo.MD {

    /// <summary>
    /// Interface IApp
    /// Represents the editor.
    /// </summary>
    [ComVisible(true)]
    [Guid("75765CCE-79BD-48FD-8117-4AA2A189778B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IApp
    {
        /// <summary>
        /// Configures the editor with the given arguments.
        /// </summary>
        /// <param name="args"></param>
        [DispId(0)]
        void Configure(object args);

        /// <summary>
        /// Create and return an editor from the given arguments.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [DispId(1)]
        object CreateEditor(object args = null);

        /// <summary>
        /// Try purge the garbage-collected memory.
        /// </summary>
        [DispId(2)]
        void PurgeGC();
    }
}
