/*
 * Visitor that removes the listed objects from a tree in place. At each visited node, Processor
 * picks the children whose ids match a delete id. One selected match is deselected, and then all
 * matches are removed from that node. When a parent id is given, only that node is changed. Visit
 * returns true for every node.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase {
    internal sealed class ObjectTreeDeleter : IObjectItemVisitor {
        public ObjectTreeDeleter(IEnumerable<CmsId> deletes, CmsId parentId) {
            fProcessor = new Processor(deletes, parentId);
        }

        public bool? Visit(IObjectItem item) {
            var spares = fProcessor.FilterChildren(item);
            if (spares != null) {
                _AdjustSelection(spares);
                _Remove(item, spares);
            }
            return true;
        }

        static void _AdjustSelection(IEnumerable<IObjectItem> deletes) {
            // Only the first selected match is deselected.
            var selected = deletes.Where(d => d.IsSelected).FirstOrDefault();
            if (selected != null)
                selected.IsSelected = false;
        }

        static void _Remove(IObjectItem container, IEnumerable<IObjectItem> deletes) {
            container.RemoveChildren(it => deletes.Contains(it));
        }

        readonly Processor fProcessor;

        class Processor {
            public Processor(IEnumerable<CmsId> deletes, CmsId parentId) {
                fDeletes = deletes;
                fParentId = parentId;
            }

            /// <summary>
            /// Returns null, leaving the node alone, when it is not the given parent, is a
            /// document, or has no matching child. Otherwise it returns the matches, compared with
            /// LineageEquals, e.g. deletes {A} over children A, B gives [A]. A null child list
            /// counts as empty.
            /// </summary>
            public IEnumerable<IObjectItem> FilterChildren(IObjectItem parent) {
                if (fParentId != null && fParentId != parent.Id)
                    return null;
                if (parent.IsDocument)
                    return null;
                var found = false;
                var keep = new List<IObjectItem>();
                var trim = new List<IObjectItem>();
                var children = parent.Children ?? new IObjectItem[0];
                foreach (var node in children) {
                    if (fDeletes.Any(cid => cid.LineageEquals(node.Id))) {
                        found = true;
                        keep.Add(node);
                    } else {
                        trim.Add(node);
                    }
                }
                if (!found)
                    return null;
                return keep;
            }

            readonly IEnumerable<CmsId> fDeletes;
            readonly CmsId fParentId;
        }
    }
}
