/*
 * Holds fetched content items along with the site URL, auth type, login name and editing flag, all
 * set after construction.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class ContentFetched : Message {
        public ContentFetched(Message src) : base(src) { }
        public bool IsEditing { get; set; }
        public string SiteUrl { get; set; }
        public CmsAuth AuthType { get; set; }
        public string LoginName { get; set; }
        public IEnumerable<CmsContent> Items { get; set; }
    }
}
