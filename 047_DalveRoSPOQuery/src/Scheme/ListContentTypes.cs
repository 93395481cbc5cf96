/*
 * Pairs a site URL and list identity with that list's content types so callers can tell which list
 * a set belongs to. FromList does an exact string match against the list's Id.
 */
using System.Collections.Generic;
using DalveRo.Kit.Extensions;
using Microsoft.SharePoint.Client;

namespace DalveRo.SPO.Query.Scheme
{
    internal sealed class ListContentTypes
    {
        public ListContentTypes()
        {
        }

        public ListContentTypes(string siteUrl, ListId listId, IEnumerable<ContentType> cts)
        {
            SiteUrl = siteUrl;
            ListId = listId;
            ContentTypes = cts;
        }

        public string SiteUrl { get; set; }

        public ListId ListId { get; set; }

        public IEnumerable<ContentType> ContentTypes { get; set; }

        public bool FromList(string listId) => ListId.Id == listId;
    }
}
