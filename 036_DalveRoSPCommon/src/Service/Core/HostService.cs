/*
 * Reads the host environment object once, at construction, and exposes its directories, help file
 * paths and owner window handle as read-only values. Each value is fetched from env by name. The
 * handle comes back as an int and is converted to IntPtr. Dispose only clears the handle and
 * leaves the strings in place.
 */
using DalveRo.Library.Extension;
using System;

namespace DalveRo.SP.Common.Service.Core
{
    internal sealed class HostService : IHostService
    {
        public HostService(object spEnv)
        {
            // A null environment throws before any value is read.
            if (spEnv == null) 
                throw new ArgumentNullException("spEnv");

            XspDir = spEnv.ReturnString("spDir");
            DotNetDir = spEnv.ReturnString("dotnetDir");
            ImageDir = spEnv.ReturnString("spImageDir");
            L10NDir = spEnv.ReturnString("spL10NDir");
            OwnerHwnd = (IntPtr)spEnv.Invoke<int>("ownerHwnd");
            HelpFile = spEnv.ReturnString("spHelpFile");
            HelpMapFile = spEnv.ReturnString("spHelpMapFile");
        }

        #region IHostService Members

        public string XspDir { get; private set; }
        
        public string DotNetDir { get; private set; }

        public string ImageDir { get; private set; }

        public string L10NDir { get; private set; }

        public IntPtr OwnerHwnd { get; private set; }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            OwnerHwnd = IntPtr.Zero;
        }

        #endregion

        public string HelpFile { get; private set; }

        public string HelpMapFile { get; private set; }
    }
}
