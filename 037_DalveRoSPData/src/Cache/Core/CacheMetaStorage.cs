/*
 * Holds the distinct site web urls known to the cache. It maps a relative url to the stored web
 * url with the highest CacheWebUrl weight among those that prefix it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using DalveRo.Library.Extension;

namespace DalveRo.SP.Data.Cache.Core
{
    [DataContract]
    sealed class CacheMetaStorage : ICacheMetaStorage
    {
        [DataMember(Name = "web_urls")]
        readonly List<CacheWebUrl> fRelativeWebUrls = new List<CacheWebUrl>();

        public IEnumerable<string> WebUrls
        {
            get { return fRelativeWebUrls.Select(x => x.Value); }
        }

        public void AddWebUrls(IEnumerable<string> webUrls)
        {
            webUrls.Where(url => !String.IsNullOrEmpty(url)).ForEach(_AddWebUrl);
        }

        public string FindWebUrl(string url)
        {
            // A null url becomes empty, and any url not starting with "/" is returned unchanged.
            url = url ?? String.Empty;
            if (!url.StartsWithIgnoreCase("/"))
            {
                return url;
            }

            // Example: with "/" and "/sites/a" stored, the url "/sites/a/lists" gives weights 0
            // and 2, so "/sites/a" wins. Urls that do not prefix it weigh -1. First throws when no
            // web url is stored, and when none prefixes the url, the first stored one is returned.
            return fRelativeWebUrls
                .Select(cw => new { Weight = cw.Evaluate(url), WebUrl = cw.Value })
                .OrderByDescending(i => i.Weight)
                .First()
                .WebUrl;
        }

        public void DeleteWebUrl(string url)
        {
            fRelativeWebUrls.RemoveAll(cw => cw.Match(url));
        }

        public bool HasWebUrl(string url)
        {
            return fRelativeWebUrls.Any(cw => cw.Match(url));
        }

        void _AddWebUrl(string webUrl)
        {
            // The root "/" is left as is; longer urls go through EnsureNoEndSlash before the
            // duplicate check, so the check compares the stored form.
            if (webUrl.Length > 1)
            {
                webUrl = webUrl.EnsureNoEndSlash();
            }
            // Duplicates are found through Match, which ignores case, so only the first spelling
            // is kept.
            bool found = fRelativeWebUrls.Any(cw => cw.Match(webUrl));
            if (!found)
            {
                fRelativeWebUrls.Add(new CacheWebUrl(webUrl)); 
            }
        }
    }
}
