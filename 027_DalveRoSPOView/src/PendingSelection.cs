/*
 * Holds a parent id and the child ids to select under it. Create returns null rather than an
 * instance when the parent is null or the child list is null or empty, so every instance has both.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.View
{
    sealed class PendingSelection
    {
        private PendingSelection(CmsId parentId, IEnumerable<string> childIds)
        {
            ParentId = parentId;
            // The sequence is kept as passed, not copied.
            ChildIds = childIds;
        }

        #region public members

        public CmsId ParentId { get; }

        // 互換性
        public string ChildId => ChildIds?.FirstOrDefault();
        public IEnumerable<string> ChildIds { get; }

        public static PendingSelection Create(CmsId parentId, IEnumerable<string> childIds)
        {
            if (parentId == null || childIds == null || childIds.IsEmpty())
                return null;

            return new PendingSelection(parentId, childIds);
        }
        #endregion
    }
}
