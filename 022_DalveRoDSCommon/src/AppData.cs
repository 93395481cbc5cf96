/*
 * Exposes a fixed set of paths and settings from an object given at construction. Each property
 * reads its value by name from that object through late binding every time it is read, so nothing
 * is copied or checked up front.
 */
using System;
using System.Collections.Generic;

namespace DalveRo.DS.Common
{
    public sealed class AppData
    {
        /// <summary>
        /// Member lookups on this field are resolved at runtime, so a missing or wrongly typed
        /// member fails only when its property is read.
        /// </summary>
        dynamic fData;

        public AppData(object data)
        {
            fData = data;
        }

        public string AppPath { get { return fData.appPath; } }
        public IntPtr OwnerHwnd { get { return (IntPtr)fData.ownerHwnd; } }
        public string CfgSrcPath { get { return fData.cfgSrcPath; } }
        public string DqlPath { get { return fData.dqlPath; } }
        public string ImgPath { get { return fData.imgPath; } }
        public string NlsPath { get { return fData.nlsPath; } }
        /// <summary>
        /// Split keeps spaces and empty entries, so "a, b" yields "a" and " b".
        /// </summary>
        public IEnumerable<string> StylePaths { get { return ((string)fData.stylePaths).Split(','); } }
        public string UserPath { get { return fData.userPath; } }
        public string CfgPath { get { return fData.cfgPath; } }
        public string CmsPath { get { return fData.cmsPath; } }
        public string LogPath { get { return fData.logPath; } }
        public string DebugPath { get { return fData.debugPath; } }
        public object Author { get { return fData.author; } }
        public bool DpiAware { get { return fData.dpiAware; } }
        public string AddinPath { get { return fData.addinPath; } }
        public string IdMapPath { get { return fData.idMapPath; } }
    }
}
