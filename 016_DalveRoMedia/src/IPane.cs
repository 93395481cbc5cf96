using System.Runtime.InteropServices;

namespace DalveRo.Media
{
    /// <summary>
    /// The media panel as the host sees it. The DispIds fix the IDs used by late-bound callers.
    /// </summary>
    [ComVisible(true)]
    [Guid("E5926FD9-F670-4D0F-AD21-3928AF086038")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPane
    {
        /// <summary>
        /// env.settings is the Settings JSON and env.ownerHandle the host window. Returns the
        /// panel's view, which the host puts into its view site (Site.SetView).
        /// </summary>
        [DispId(0)]
        object CreateView(object env);

        [DispId(1)]
        void SetActions(object gActions);

        [DispId(2)]
        void SetSource(string id, object ksName, object drpdoc, object actions);

        [DispId(3)]
        void SetPlayList(string json);

        [DispId(4)]
        void Reset(string id);

        [DispId(5)]
        void ShutDown();
    }
}
