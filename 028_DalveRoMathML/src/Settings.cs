/*
 * Holds the JSON settings the host passes to Initialize: page URL, Firefox runtime path, snapshot
 * folder, log path and debug flag.
 */
using System;
using Newtonsoft.Json;

namespace DalveRo.MathML
{
    internal sealed class Settings
    {
        //////// Properties

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("ff_path")]
        public string FireFoxPath { get; set; }

        [JsonProperty("ss_path")]
        public string SnapshotDir { get; set; }

        [JsonProperty("log_path")]
        public string LogPath { get; set; }

        [JsonProperty("debug")]
        public bool Debug { get; set; }

        [JsonIgnore]
        public string UriString
        {
            get
            {
                // Parses Url as an absolute URI; null throws ArgumentNullException, and a relative
                // or malformed value throws UriFormatException.
                return new Uri(Url).ToString();
            }
        }
    }
}
