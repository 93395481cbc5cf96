/*
 * Collects the tree items that a predicate accepts, as _Walk passes them in pre-order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectTreeSelector : IObjectItemVisitor
    {
        private Func<ObjectItem, bool?> fSelect;
        private Collection<ObjectItem> fResults = new Collection<ObjectItem>();

        public ObjectTreeSelector(Func<ObjectItem, bool?> select)
        {
            fSelect = select;
        }

        /// <summary>
        /// The root is always entered and items without an Id are pruned. Otherwise the predicate
        /// decides: true collects and descends, null descends without collecting, and false prunes
        /// the subtree.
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
            var match = fSelect(item);
            if (match == true)
            {
                fResults.Add(item);
            }
            return match;
        }

        public IEnumerable<ObjectItem> Results
        {
            get { return fResults; }
        }
    }
}
