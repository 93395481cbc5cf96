/*
 * Holds the album entries and tracks read from the play list JSON. Initialize must run after
 * reading, so that each item and track can set up its own derived state.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using DalveRo.Kit.Extensions;

namespace DalveRo.Media
{
    sealed class PlayList
    {
        // JsonProperties
        [JsonProperty("album")]
        public IList<MediaItem> Items = new List<MediaItem>();

        [JsonProperty("tracks")]
        public IList<TrackItem> Tracks = new List<TrackItem>();


        // Methods
        public void Initialize()
        {
            Items.ForEach(item => item.Initialize());
            Tracks.ForEach(item => item.Initialize());
        }
    }
}
