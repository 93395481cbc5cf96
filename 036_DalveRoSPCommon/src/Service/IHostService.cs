/*
 * The host environment: several folder paths, the owner window handle, the help and help-map
 * files, and Dispose.
 */
using System;

namespace DalveRo.SP.Common.Service
{
    public interface IHostService
    {
        string XspDir { get; }
        string DotNetDir { get; }
        string ImageDir { get; }
        string L10NDir { get; }
        IntPtr OwnerHwnd { get; }
        string HelpFile { get; }
        string HelpMapFile { get; }
        void Dispose();
    }
}
