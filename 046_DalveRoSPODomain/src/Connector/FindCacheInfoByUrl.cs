namespace DalveRo.SPO.Domain.Connector
{
    using System;
    using DalveRo.SPO.Domain.Cms;
    using DalveRo.SPO.Domain.Connect;

    /// <summary>
    /// Find the information about an object from the local cache
    /// based on a URL.
    /// 
    /// There can be multiple *cache* objects *copies* for a reference
    /// in different languages. This message asks for one of a set.
    /// </summary>
    public sealed class FindCacheInfoByUrl : Message
    {
        /// <summary>
        /// A full URL of a CMS object
        /// </summary>
        public String Url { get; set; }

        /// <summary>
        /// Optional CMS object
        /// </summary>
        public ICmsObject Object { get; set; }

        /// <summary>
        /// File path to the local cache
        /// </summary>
        public String FilePath { get; set; }
        /// <summary>
        /// Is it in edit mode?
        /// </summary>
        public bool IsEditing { get; set; }

        /// <summary>
        /// URL of the SPO Site collection
        /// </summary>
        public String SiteUrl { get; set; }

        /// <summary>
        /// CMS Session
        /// </summary>
        public ISession Session { get; set; }

        /// <summary>
        /// Chronicle ID of <c>Object</c>. <c>null</c> if <c>Object</c> is <c>null</c>.
        /// </summary>
        public String ChronicleId => Object?.ChronicleId;
        /// <summary>
        /// Server relative URL of <c>Object</c>. <c>null</c> if <c>Object</c> is <c>null</c>.
        /// </summary>
        public String ServerRelativeUrl => Object?.ServerRelativeUrl;
    }
}
