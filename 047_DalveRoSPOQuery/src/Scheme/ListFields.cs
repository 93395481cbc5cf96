/*
 * Holds a list's fields together with the site URL and list identity, serialized through the
 * marked properties. Single fields are looked up by internal name.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.Kit.Extensions;
using Microsoft.SharePoint.Client;

namespace DalveRo.SPO.Query.Scheme
{
    internal sealed class ListFields
    {
        public ListFields()
        {
        }

        public ListFields(string siteUrl, ListId listId, IEnumerable<Field> fields)
        {
            SiteUrl = siteUrl;
            ListId = listId;
            Fields = fields;
        }

        [JsonProperty]
        public string SiteUrl { get; private set; }

        [JsonProperty]
        public ListId ListId { get; private set; }

        [JsonProperty]
        public IEnumerable<Field> Fields { get; private set; }

        [JsonIgnore]
        public IField this[string internalName] => Fields.FirstOrDefault(f => f.InternalName == internalName);

        public bool FromList(string listId) => ListId.Id == listId;
    }
}
