namespace DalveRo.SPO.Domain.Connector
{
    using System;

    /// <summary>
    /// Find the information about an object from the local cache
    /// based on a file path.
    /// </summary>
    public sealed class FindCacheInfoByPath : Message
    {
        /// <summary>
        /// File path to the local cache
        /// </summary>
        public String FilePath { get; set; }

        /// <summary>
        /// Chronicle ID of the local cache, optional.
        /// </summary>
        public String ChronicleId { get; set; }
        /// <summary>
        /// Is it in edit mode?
        /// </summary>
        public bool IsEditing { get; set; }

        /// <summary>
        /// URL of the SPO Site collection
        /// </summary>
        public String SiteUrl { get; set; }
    }
}
