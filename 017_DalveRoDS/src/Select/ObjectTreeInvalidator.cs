/*
 * Marks tree containers whose Id matches one of the given VDM roots. It remembers those whose
 * Invalidate call returned true, so _Invalidate can refresh the selected one.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectTreeInvalidator : IObjectItemVisitor
    {
        private IEnumerable<ICmsObject> fVdmRoots;
        private IList<ObjectItem> fInvalidatedItems;

        public ObjectTreeInvalidator(IEnumerable<ICmsObject> vdmRoots)
        {
            fVdmRoots = vdmRoots;
            fInvalidatedItems = new List<ObjectItem>();
        }

        /// <summary>
        /// Items without an Id and non-containers are pruned. Containers are entered whether or not
        /// they match, so nested matches are found too.
        /// </summary>
        public bool? Visit(ObjectItem item)
        {
            if (item.Parent == null)
            {
                return true;
            }
            if (item.Id == null)
            {
                return false;
            }
            if (item.IsContainer == false)
            {
                return false;
            }
            if (_IsCandidate(item) && item.Invalidate())
            {
                fInvalidatedItems.Add(item);
            }
            return true;
        }

        public IEnumerable<ObjectItem> InvalidatedItems
        {
            get { return fInvalidatedItems; }
        }

        private bool _IsCandidate(ObjectItem item)
        {
            return fVdmRoots.Any(obj => obj.Id == item.Id);
        }
    }
}
