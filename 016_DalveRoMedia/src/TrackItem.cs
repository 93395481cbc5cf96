/*
 * One track entry from the play list JSON. Initialize rewrites an absolute Src into the form
 * Uri.ToString gives, so escapes such as %20 come back unescaped, and leaves relative or invalid
 * sources unchanged.
 */
using System;
using Newtonsoft.Json;

using DalveRo.Kit.Extensions;

namespace DalveRo.Media
{
    sealed class TrackItem
    {
        [JsonProperty("id")]
        public string Id
        { get; set; }

        [JsonProperty("src")]
        public string Src
        { get; set; }

        [JsonProperty("kind")]
        public string Kind
        { get; set; }

        [JsonProperty("srclang")]
        public string Lang
        { get; set; }


        public void Initialize()
        {
            if (Uri.TryCreate(Src, UriKind.Absolute, out Uri uri))
            {
                Src = uri.ToString();
            }
        }
    }
}
