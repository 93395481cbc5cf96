/*
 * Asks for a file's status by absolute URL and parent ID, logging both; ServerRelativeUrl is
 * derived from Url.
 */
using System;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class FetchStatusByUrl : Message {
        public FetchStatusByUrl(string src, string url, string pid) : base(src) {
            Url = url; ParentId = pid;
            LogData.url = url;
            LogData.pid = pid;
        }
        public string Url { get; }
        public string ParentId { get; }
        /// <summary>
        /// Parsed each time it is read, so any exception for a bad Url surfaces here.
        /// </summary>
        public string ServerRelativeUrl => new Uri(Url).AbsolutePath;
    }
}
