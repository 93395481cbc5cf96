/*
 * Mutable argument bag read by FetchObject; the constructor takes no values, so callers fill the
 * properties.
 */
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class FetchArgs {
        public CmsId ObjectId { get; set; }
        public string EntryId { get; set; }
        public bool Forced { get; set; }
        public string ServerRelativeUrl { get; set; }
        public FetchArgs() { }
    }
}
