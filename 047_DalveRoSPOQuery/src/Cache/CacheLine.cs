/*
 * Stores one cached server document as a JSON record: identity and location fields copied from
 * fetched content, the login and auth kind used, and a list of local file copies keyed by version.
 * The constructor starts the list with a single copy, AddFile merges further copies, and Cleanup
 * drops invalid ones. The ignored properties read the latest copy, chosen by Files.Max(). Session
 * and Object build new instances from the stored fields on every read.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.Query.Depot;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Query.Cache
{
    internal sealed class CacheLine
    {
        /// <summary>
        /// The ignored VStamp, Version and FilePath properties read the maximum entry of this list;
        /// when the list is empty they return -1 or an empty string.
        /// </summary>
        [JsonProperty(@"files")]
        public IList<FileLine> Files { get; private set; } = new List<FileLine>();

        /// <summary>Default ctor</summary>
        public CacheLine() {
        }

        /// <summary>Ctor</summary>
        public CacheLine(CmsContent item, string siteUrl, CmsAuth auth, string login) {
            // Identity and location come from the item's field data, while the login and auth kind
            // are supplied by the caller.
            var data = item.Data;

            UniqueId = data.UniqueId;
            Name = data.Name;
            SiteUrl = siteUrl;
            WebId = data[@"ParentWeb.Id"];
            WebRelativeUrl = data[@"ParentWebUrl"];
            ListId = data[@"ListId"];
            ServerRelativeUrl = data[@"FileRef"];
            DocId = data[@"_dlc_DocId"];
            CheckoutUser = data[@"CheckoutUser"];
            LoginName = login;
            AuthType = auth;

            // primary key is uid,ver
            var file = new FileLine {
                VStamp = data.VStamp,
                Version = data[@"_UIVersionString"],
                FilePath = item.FilePath
            };
            Files.Add(file);
        }

        [JsonProperty(@"uid")]
        public string UniqueId { get; set; }

        [JsonProperty(@"name")]
        public string Name { get; set; }

        [JsonProperty(@"site")]
        public string SiteUrl { get; set; }

        [JsonProperty(@"web")]
        public string WebId { get; set; }

        [JsonProperty(@"web_url")]
        public string WebRelativeUrl { get; set; }

        [JsonProperty(@"list")]
        public string ListId { get; set; }

        [JsonProperty(@"file")]
        public string ServerRelativeUrl { get; set; }

        [JsonProperty(@"doc_id")]
        public string DocId { get; set; }

        [JsonProperty(@"editor")]
        public string CheckoutUser { get; set; }

        [JsonProperty(@"user")]
        public string LoginName { get; set; }

        [JsonProperty(@"auth")]
        public CmsAuth AuthType { get; set; }

        [JsonIgnore()]
        public int VStamp
        {
            get { return File?.VStamp ?? -1; }
        }

        [JsonIgnore()]
        public string Version
        {
            get { return File?.Version ?? string.Empty; }
        }

        [JsonIgnore()]
        public string FilePath
        {
            get { return File?.FilePath ?? string.Empty; }
        }

        [JsonIgnore()]
        public string Url
        {
            get
            {
                // Joined from SiteUrl and ServerRelativeUrl on the first read, kept in fUrl and
                // returned from there afterwards; it is not written to JSON.
                if (fUrl == null) { fUrl = SiteUrl.ConcatUrlSegment(ServerRelativeUrl); }
                return fUrl;
            }
        }
        private string fUrl;

        [JsonIgnore()]
        public ISession Session
        {
            get
            {
                var uri = new Uri(SiteUrl);
                return new Session {
                    WebUrl = SiteUrl,
                    SiteRelativeUrl = uri.AbsolutePath,
                    WebRelativeUrl = uri.AbsolutePath,
                    WebId = WebId,
                    CmsType = CmsType.OnlineProf,
                    Platform = (AuthType == CmsAuth.SAML) ? Platform.OnPremises : Platform.Online,
                    UserName = LoginName,
                    Credential = (AuthType == CmsAuth.P3) ? Credential.Token : Credential.Cookie
                };
            }
        }

        [JsonIgnore()]
        public ICmsObject Object
        {
            get
            {
                // Rebuilds field data under the server's field names so a cached line can be
                // handled like a fetched object; FSObjType 0 marks a file, and FileDirRef is
                // derived from the URL.
                var data = new CmsData();
                data.Add(@"UniqueId", UniqueId);
                data.Add(@"FileLeafRef", Name);
                data.Add(@"FileRef", ServerRelativeUrl);
                data.Add(@"ListId", ListId);
                data.Add(@"ParentWeb.Id", WebId);
                data.Add(@"ParentWebUrl", WebRelativeUrl);
                data.Add(@"_dlc_DocId", DocId);
                data.Add(@"CheckoutUser", CheckoutUser);
                data.Add(@"owshiddenversion", (object)File.VStamp);
                data.Add(@"_UIVersionString", File.Version);
                data.Add(@"LocalFilePath", File.FilePath);
                data.Add(@"FSObjType", @"0");
                data.Add(@"FileDirRef", ContainerPath);
                return new CmsObject(data);
            }
        }
        private string ContainerPath
        {
            get
            {
                // Everything before the last slash, e.g. /sites/a/Docs/x.docx gives /sites/a/Docs.
                var nSlash = ServerRelativeUrl.LastIndexOf(@"/");
                return ServerRelativeUrl.Substring(0, nSlash);
            }
        }

        public bool Cleanup()
        {
            // Keeps only entries whose IsValid holds, so a false result means no usable copy is
            // left.
            Files = Files.Where(fn => fn.IsValid).ToList();
            return !Files.IsEmpty();
        }

        public bool IsDescendantOf(string dir)
        {
            var path = FilePath;
            return (path == null) ? false : path.HasPathPrefix(dir);
        }
        public bool IsDescendantOf(string urlPrefix, string siteUrl)
        {
            return ServerRelativeUrl.HasUrlPrefix(urlPrefix) && SiteUrl.MatchUrl(siteUrl);
        }
        public void AddFile(CacheLine line)
        {
            // Copies the other line's latest entry. If an entry with the same VStamp and Version
            // already exists, only its path is replaced, so each version appears once.
            var file = new FileLine {
                VStamp = line.VStamp,
                Version = line.Version,
                FilePath = line.FilePath
            };
            var found = _Find(file);
            if (found == null) { Files.Add(file); }
            else { found.FilePath = line.FilePath; }
        }

        public void Purge()
        {
            Files.ForEach(f => { f.Delete(); });
        }

        public void Update(ICmsData data)
        {
            Name = data[@"FileLeafRef"];
            ServerRelativeUrl = data[@"FileRef"];
            // Name and URL are always refreshed. Version fields change only when CheckoutUser is
            // set, and then on the first list entry rather than the one Max picks.
            if (CheckoutUser.HasValue()) {
                var file = Files.First();
                file.VStamp = data.VStamp;
                file.Version = data[@"_UIVersionString"];
            }
        }

        public void UpdateServerRelativeUrl(string oldRelUrl, string newRelUrl)
        {
            // An exact match replaces the whole URL. Otherwise the old URL is treated as a folder
            // prefix, with a trailing slash added to both URLs so /Docs does not catch /Docs2/x.
            // For example, old /a/Docs and new /a/Files turn /a/Docs/x.docx into /a/Files/x.docx.
            if (ServerRelativeUrl.MatchUrl(oldRelUrl)) {
                ServerRelativeUrl = newRelUrl;
                return;
            }
            var oldUrlPrefix = oldRelUrl.EnsureEndSlash();
            var newUrlPrefix = newRelUrl.EnsureEndSlash();
            ServerRelativeUrl = ServerRelativeUrl.ReplaceUrlPrefix(oldUrlPrefix, newUrlPrefix);
        }

        public bool From(string siteUrl)
        {
            return SiteUrl.MatchUrl(siteUrl);
        }

        public bool HasUrl(string url)
        {
            return ServerRelativeUrl.MatchUrl(url);
        }

        // ----- Helper -----

        private FileLine File
        {
            // Null when there are no entries; otherwise the greatest entry by FileLine's own
            // ordering.
            get { return Files.IsEmpty() ? null : Files.Max(); }
        }
        private FileLine _Find(FileLine fline)
        {
            return Files.FirstOrDefault(fl => (fl.VStamp == fline.VStamp) && (fl.Version == fline.Version));
        }
    }
}
