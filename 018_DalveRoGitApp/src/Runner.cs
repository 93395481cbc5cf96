/*
 * Exposes a COM-visible dual interface through which a native host drives the app. Each Runner
 * method forwards to the matching static method on SourceGit.DalveRo.App, and Initialize loads
 * resources before passing on the host's environment object.
 */
using System.Runtime.InteropServices;

namespace DalveRo.Git.App
{
    [Guid("8A9FE93A-CA48-4CC7-B150-1FD73281A66D")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IRunner
    {
        /// <summary>
        /// Fixed DispIds let late-bound callers find members by number, so renumbering them breaks
        /// existing clients.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Initialize(object env);

        [DispId(1)]
        void StartUp();

        [DispId(2)]
        void ShutDown();

        [DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ClientSettings();

        [DispId(4)]
        void UpdateClientState(bool visible);
    }

    [Guid("1530B296-06DF-4B33-825F-3C8A4A8F5A3C")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class Runner : IRunner
    {
        public string Initialize(object env)
        {
            SourceGit.DalveRo.App.LoadResources();

            // The dynamic cast defers choosing an overload to runtime, based on env's actual type.
            SourceGit.DalveRo.App.Initialize((dynamic)env);

            return "";
        }

        public void StartUp()
        {
            SourceGit.DalveRo.App.StartUp();
        }

        public void ShutDown()
        {
            SourceGit.DalveRo.App.ShutDown();
        }

        public string ClientSettings()
        {
            return SourceGit.DalveRo.App.ClientSettings();
        }

        public void UpdateClientState(bool visible)
        {
            SourceGit.DalveRo.App.UpdateClientState(visible);
        }
    }
}
