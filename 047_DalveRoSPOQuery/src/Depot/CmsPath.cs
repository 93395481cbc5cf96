/*
 * Carries the location of one SharePoint object as a flat record that Json.NET writes under short
 * property names: its site URL, web, list, URL, chronicle id, name, type and format. The second
 * constructor copies each value from an ICmsObject once, so later changes to that object are not
 * reflected here.
 */
using Microsoft.SharePoint.Client;
using Newtonsoft.Json;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Query.Depot
{
    internal sealed class CmsPath : ICmsPath
    {
        /// <summary>
        /// Lets Json.NET create an empty instance and fill it one property at a time when reading
        /// the short names back.
        /// </summary>
        public CmsPath() { }
        public CmsPath(ICmsObject obj, string siteUrl)
        {
            SiteUrl = siteUrl;
            // A site names itself as the web, and a list or library without a ListId field
            // names itself as the list.
            WebId = obj.WebId;
            WebRelativeUrl = obj.WebRelativeUrl;
            ListId = obj.ListId;
            ServerRelativeUrl = obj.ServerRelativeUrl;
            ChronicleId = obj.ChronicleId;
            Name = obj.Name;
            BaseType = obj.BaseType;
            Format = obj.Format;
        }

        [JsonProperty("site_url")]
        public string SiteUrl { get; set; }
        [JsonProperty("web")]
        public string WebId { get; set; }
        [JsonProperty("web_url")]
        public string WebRelativeUrl { get; set; }
        [JsonProperty("list")]
        public string ListId { get; set; }
        [JsonProperty("url")]
        public string ServerRelativeUrl { get; set; }
        [JsonProperty("uid")]
        public string ChronicleId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("type")]
        public CmsType BaseType { get; set; }
        [JsonProperty("format")]
        public string Format { get; set; }
    }
}
