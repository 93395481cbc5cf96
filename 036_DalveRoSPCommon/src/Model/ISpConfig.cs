/*
 * Application settings: config and site locations, an adapter hook type, flags for logging, local
 * time, remote lock warnings and silent check-ins, a reference mode, list batch size, file-name
 * pattern, cache folder and memory threshold.
 */
using System;
using System.Text.RegularExpressions;

namespace DalveRo.SP.Common.Model
{
    public interface ISpConfig
    {
        string ConfigFilePath { get; }
        string ConfigFolder { get; }
        string SiteLocation { get; set; }
        Type AdapterHookType { get; }
        bool DebugLoggingEnabled { get; set; }
        bool EnableLocalTime { get; }
        bool RemoteLockWarningEnabled { get; }
        bool SilentCheckinMajor { get; }
        bool SilentCheckinMinor { get; }
        string ReferenceMode { get; }
        int ListBatchSize { get; }
        Regex FileNameCharSet { get; }
        string CacheFolder { get; }
        int MemoryThreshold { get; }

        /// <summary>
        /// This member is write-only, with no getter, so the version cannot be read back through
        /// this interface.
        /// </summary>
        Version ServerVersion { set; }
        bool IsSP2010Server { get; }

        void SaveProperties();
        void Reload();
    }
}
