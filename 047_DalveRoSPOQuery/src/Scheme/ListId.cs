/*
 * Identifies a list by title, id, web id and web-relative URL, storing the GUIDs as strings. It
 * also derives a JSON file name from them.
 */
using System;
using Newtonsoft.Json;

namespace DalveRo.SPO.Query.Scheme
{
    internal sealed class ListId
    {
        public ListId(string title, Guid id, Guid webId, string webUrl)
        {
            Title = title;
            // Guid.ToString() gives the lowercase hyphenated form, so any string compared with Id
            // must use that same form.
            Id = id.ToString();
            WebId = webId.ToString();
            WebRelatvieUrl = webUrl;
        }

        [JsonProperty]
        public string Title { get; }

        [JsonProperty]
        public string Id { get; }

        [JsonProperty]
        public string WebId { get; }

        [JsonProperty]
        public string WebRelatvieUrl { get; }

        [JsonIgnore]
        public string FileName => Title + "-" + Id + ".json";
    }
}
