/*
 * Copies host environment values from a COM-visible entry point into the static X properties;
 * ShutDown clears only the window handle, leaving the other values set.
 */
using System;
using System.Runtime.InteropServices;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Utils;

namespace DalveRo.Kit
{
    [Guid("FD1DF452-4CBD-4C2F-97A4-A6D307BB1CD8")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class BootStrap : IBootStrap
    {
        /// <summary>
        ///     https://support.microsoft.com/en-us/kb/830352
        /// </summary>
        public void Initialize(dynamic env)
        {
            X.SKU = env.sku;
            X.AppDir = env.app_dir;
            // The handle arrives as a dynamic value, so it is cast explicitly to IntPtr.
            X.AppHwnd = (IntPtr)env.app_hwnd;
            X.UserDir = env.user_dir;
        }

        public void ShutDown()
        {
            X.AppHwnd = IntPtr.Zero;
        }
    }
}
