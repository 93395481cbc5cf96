/*
 * Holds the outcome of a sync as pairs of a new and an old repository object, and presents them as
 * views: added objects, all updated objects, updated children of a container, and a lookup from an
 * old id to its new object. A pair with no old object counts as added; the second constructor
 * wraps a plain object list that way, so every object in it counts as added. The pair sequence is
 * kept as given and enumerated again by each property, so a lazy query passed in runs again on
 * each read. Folders and cabinets sort ahead of other objects, and ties are broken by name
 * ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Cms {
    public sealed class CmsSyncResult {
        private IEnumerable<Tuple<ICmsObject, ICmsObject>> fItems; // BA -> AA
        private ICmsObject fContainer;
        private IComparer<ICmsObject> fComparer = new Comparer();

        public CmsSyncResult(IEnumerable<Tuple<ICmsObject, ICmsObject>> items, ICmsObject container = null) {
            fItems = items;
            fContainer = container;
        }

        public CmsSyncResult(IEnumerable<ICmsObject> objs, ICmsObject container = null) {
            fItems = from obj in objs select new Tuple<ICmsObject, ICmsObject>(obj, null);
            fContainer = container;
        }

        public IEnumerable<ICmsObject> AddedObjects {
            get {
                // A pair whose old object is null counts as added, and its new object is returned.
                return
                    (from info in fItems
                     where info.Item2 == null
                     select info.Item1).ToArray();
            }
        }

        public IEnumerable<ICmsObject> UpdatedObjects {
            get {
                // Takes the new object of each pair and falls back to the old one when the new one
                // is null, then sorts with the folder-first comparer.
                return
                    (from info in fItems
                     select info.Item1 ?? info.Item2)
                    .OrderBy(obj => obj, fComparer)
                    .ToArray();
            }
        }

        public IEnumerable<ICmsObject> UpdatedChildren {
            get {
                var containerId = this.ContainerId;
                var result =
                    from info in fItems
                    where _IsUpdatedChild(info, containerId)
                    select info.Item1 ?? info.Item2;

                // Sorting happens only when a container is set and IsVdm is false for it;
                // otherwise the pairs keep their given order.
                if (fContainer != null && !fContainer.IsVdm())
                    result = result.OrderBy(obj => obj, fComparer);

                return result.ToArray();
            }
        }

        public CmsId ContainerId {
            get {
                if (fContainer != null)
                    return fContainer.Id;
                return null;
            }
        }

        /// <summary>
        /// Returns the new object of the first pair whose old object's id equals the given id under
        /// CmsId == (object id and stamp). Returns null when nothing matches or when the match has
        /// no new object.
        /// </summary>
        public ICmsObject FindUpdated(CmsId id) {
            foreach (var item in fItems) {
                var old = item.Item2;
                if (old != null && old.Id == id)
                    return item.Item1;
            }

            return null;
        }

        public void Select(Action<ICmsObject /* new */, ICmsObject /* old */> op) {
            fItems.ForEach(info => op(info.Item1, info.Item2));
        }

        /// <summary>
        /// Drops any pair where either side is the container itself, compared with CmsId ==. With
        /// no container the id is null, so a pair is dropped only when its own id is also null.
        /// </summary>
        private bool _IsUpdatedChild(Tuple<ICmsObject, ICmsObject> info, CmsId containerId) {
            if (info.Item2 != null && info.Item2.Id == containerId)
                return false;

            if (info.Item1 != null && info.Item1.Id == containerId)
                return false;
            return true;
        }

        private class Comparer : IComparer<ICmsObject> {
            public int Compare(ICmsObject x, ICmsObject y) {
                var one = _Weight(x);
                var two = _Weight(y);

                // Weights differ, so folders and cabinets (0) come before other objects (1); a
                // folder compared with a document gives -1.
                if (one != two)
                    return one - two;

                return string.Compare(x.Name, y.Name, true /*ignore case*/);
            }

            private int _Weight(ICmsObject o) {
                if (o.BaseType == CmsType.Cabinet || o.BaseType == CmsType.Folder)
                    return 0; // show fodlers first
                return 1;
            }
        }
    }
}
