/*
 * Holds application settings read from JSON: page URLs, lists of legacy file extensions, flags and
 * the WebView2 user data directory. UserDataFolder falls back to a fixed folder under the temp
 * path when no directory is configured. IsLegacy tells whether a file's extension appears in
 * either legacy list.
 */
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;

using DalveRo.Kit;

namespace DalveRo.Media
{
    sealed class Settings
    {
        // JsonProperties
        [JsonProperty("url")]
        public string Url
        { get; set; }

        [JsonProperty("legacy_videos")]
        public List<string> LegacyVideos
        { get; set; }

        [JsonProperty("legacy_audios")]
        public List<string> LegacyAudios
        { get; set; }

        [JsonProperty("closable")]
        public bool Closable
        { get; set; }

        [JsonProperty("debug")]
        public bool Debug
        { get; set; }

        [JsonProperty("user_data_dir")]
        public string UserDataDir
        { get; set; }

        [JsonProperty("url_webview2")]
        public string WebView2Url
        { get; set; }


        public string UserDataFolder
        {
            get
            {
                return (string.IsNullOrEmpty(UserDataDir))
                    ? Path.Combine(Path.GetTempPath(), "dalvero.exe.WebView2")
                    : UserDataDir;
            }
        }

        public bool IsLegacy(string fp)
        {
            var x = Path.GetExtension(fp);

            // A path without an extension is never legacy.
            if (string.IsNullOrEmpty(x))
                return false;

            // Drops the leading dot and lowercases, so "clip.AVI" is looked up as "avi"; the lists
            // must hold lowercase extensions without dots to match.
            var e = x.ToLower().Substring(1);

            return (LegacyVideos.Contains(e) || LegacyAudios.Contains(e));
        }


        // Constructors
        public Settings()
        { }


        // Operations
        public nint Owner
        { get; set; }
    }
}
