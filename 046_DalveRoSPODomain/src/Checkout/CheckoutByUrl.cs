/*
 * Asks for a checkout by absolute URL and parent ID, copying both into LogData; ServerRelativeUrl
 * is derived from Url.
 */
using System;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Checkout {
    public sealed class CheckoutByUrl : Message {
        public CheckoutByUrl(string src, string url, string pid) : base(src) {
            Url = url; ParentId = pid;
            LogData.url = url;
            LogData.pid = pid;
        }
        public string Url { get; }
        public string ParentId { get; }
        /// <summary>
        /// Parsed on every read, so a relative or malformed Url throws here rather than in the
        /// constructor.
        /// </summary>
        public string ServerRelativeUrl => new Uri(Url).AbsolutePath;
    }
}
