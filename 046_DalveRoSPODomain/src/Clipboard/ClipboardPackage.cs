/*
 * Holds the objects put on the clipboard together with the parent id and site they came from, plus
 * a move hint. Update swaps the object list and keeps everything else.
 */
namespace DalveRo.SPO.Domain.Clipboard
{
    using System.Collections.Generic;
    using DalveRo.Kit.Extensions;
    using DalveRo.SPO.Domain.Cms;

    public sealed class ClipboardPackage
    {
        public ClipboardPackage(IEnumerable<ICmsObject> cmsObjs, CmsId parentId, CmsSite site)
        {
            Objects = cmsObjs;
            ParentId = parentId;
            Site = site;
        }

        public IEnumerable<ICmsObject> Objects { get; }
        public CmsId ParentId { get; }
        public CmsSite Site { get; }
        public bool MoveHint { get; set; }

        public bool IsValid
        {
            get
            {
                var list = Objects;
                // A null sequence counts as invalid and is checked before IsEmpty is called on it.
                if (list == null)
                    return false;
                return !list.IsEmpty();
            }
        }

        public ClipboardPackage Update(IEnumerable<ICmsObject> cmsObjs)
        {
            // Builds a new package instead of changing this one; MoveHint is copied by hand
            // because the constructor does not take it.
            return new ClipboardPackage(cmsObjs, ParentId, Site)
            {
                MoveHint = MoveHint
            };
        }
    }
}
