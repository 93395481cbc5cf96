namespace DalveRo.SPO.Domain.Connector
{
    using System;
    using DalveRo.SPO.Domain.Cms;
    using DalveRo.SPO.Domain.Connect;

    /// <summary>
    /// Find the information about an object from the local cache.
    /// 
    /// The object can be a cache *copy* of a reference to a document.
    /// </summary>
    public sealed class FindCacheInfoById : Message
    {
        /// <summary>
        /// Chronicle ID of the reference
        /// </summary>
        public String ChronicleId { get; set; }
        /// <summary>
        /// File path to the local cache object
        /// </summary>
        public String FilePath { get; set; }
        /// <summary>
        /// Is it in edit mode
        /// </summary>
        public bool IsEditing { get; set; }

        /// <summary>
        /// URL of the SPO Site collection
        /// </summary>
        public String SiteUrl { get; set; }
        /// <summary>
        /// Server relative URL of the reference
        /// </summary>
        public String ServerRelativeUrl { get; set; }
        /// <summary>
        /// Server relative URL of the reference's parent
        /// </summary>
        public String ParentRelativeUrl
        {
            // Returns the part before the last '/'. "/sites/a/Docs/x.xml" gives "/sites/a/Docs". A
            // value with no '/' or only a leading one, such as "/x", comes back unchanged, and
            // null gives an empty string.
            get
            {
                var srcRelUrl = ServerRelativeUrl ?? String.Empty;
                var index = srcRelUrl.LastIndexOf("/");
                return index > 0 ? srcRelUrl.Substring(0, index) : srcRelUrl;
            }
        }

        /// <summary>
        /// Optional CMS object to look up
        /// </summary>
        public ICmsObject Object { get; set; }

        /// <summary>
        /// CMS Session
        /// </summary>
        public ISession Session { get; set; }
        /// <summary>
        /// CMS Site
        /// 
        /// Return <c>Site</c> of <c>Session</c> if not <c>null</c>; otherwise, <c>null</c>.
        /// </summary>
        public CmsSite Site => Session?.Site;
    }
}
