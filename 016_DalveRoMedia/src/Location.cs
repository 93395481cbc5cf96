/*
 * Holds the JSON reply of a resolve action: a path to play, or an error that becomes the status
 * text.
 */
using Newtonsoft.Json;

namespace DalveRo.Media
{
    sealed class Location
    { 
        [JsonProperty("path")]
        public string Path
        { get; set; }

        [JsonProperty("type")]
        public string Type
        { get; set; }

        [JsonProperty("error")]
        public string Error
        { get; set; }
    }
}
