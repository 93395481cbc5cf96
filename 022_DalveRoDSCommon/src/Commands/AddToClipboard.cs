/*
 * Carries the id of an object for the clipboard, its source id, base type and display text.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Commands {
    public sealed class AddToClipboard {
        public CmsId Id { get; set; }

        public CmsId FromId { get; set; }

        public CmsType BaseType { get; set; }

        public string Display { get; set; }
    }
}
