/*
 * Holds an ordered list of ids with the anchor at index 0; the parent path is the same list
 * without its first id. A cursor set by Reset and MoveNext walks the ids from the last toward the
 * anchor.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Extension;

namespace DalveRo.Library.X {
    public sealed class XIdPath : IXIdPath {
        public IXId CurrentId {
            get { return (!fIds.IsEmpty() && (fIndex >= 0)) ? fIds[fIndex] : null; }
        }

        public IXId AnchorId {
            get { return fIds.IsEmpty() ? null : fIds[0]; }
        }

        ///<summary>
        ///親のIdPathオブジェクトを作成します。
        ///</summary>
        public IXIdPath ParentPath {
            get {
                XIdPath result = new XIdPath();
                return fIds.IsEmpty() ? result : result.AddRange(fIds.Skip(1));
            }
        }

        public string ParentLocation {
            get {
                var parentPath = ParentPath;
                // Empty when the path has fewer than two ids, since the parent path then has no
                // anchor.
                return (parentPath.AnchorId == null) ? string.Empty : parentPath.AnchorId.Path;
            }
        }

        public bool IsEmpty {
            get { return fIds.IsEmpty(); }
        }

        public IXIdPath Add(IXId xid) {
            fIds.Add(xid);
            return this;
        }

        public IXIdPath AddRange(IEnumerable<IXId> xIds) {
            fIds.AddRange(xIds);
            return this;
        }

        public IXIdPath CreateChildPath(IXId xid) {
            var result = new XIdPath();
            result.Add(xid);
            // Replaces the anchor with xid and keeps the rest, whereas AppendChildPath keeps every
            // existing id behind xid.
            return result.AddRange(fIds.Skip(1));
        }

        public IXIdPath AppendChildPath(IXId xid) {
            XIdPath ret = new XIdPath();
            ret.Add(xid);
            return ret.AddRange(fIds);
        }

        public bool MoveNext() {
            // From -1 the cursor jumps to the last index, then steps down; with three ids, calls
            // yield 2, 1, 0 and then -1 with false.
            fIndex = (fIndex != -1) ? --fIndex : fIds.Count - 1;
            return fIndex >= 0;
        }

        public void Reset() {
            fIndex = -1;
        }

        private readonly List<IXId> fIds = new List<IXId>();
        private int fIndex = -1;
    }
}
