using System.Collections.Generic;

namespace DalveRo.Library.X
{
    // 1. move next from parent to descendents
    // 2. parent can't be null
    // 3. an xId object is both ancsetor and descendent of itself
    public interface IXIdPath
    {
        /// <summary>
        /// The id at the current cursor position; it moves forward with MoveNext.
        /// </summary>
        IXId CurrentId { get; }
        IXId AnchorId { get; }      // an anchor must be an ancestor of CurrentId
        IXIdPath ParentPath { get; }
        string ParentLocation { get; }
        /// <summary>
        /// An empty path has no ids left, so MoveNext has nothing to walk.
        /// </summary>
        bool IsEmpty { get; }

        IXIdPath Add(IXId xid);
        IXIdPath AddRange(IEnumerable<IXId> xIds);

        // create child path at the head of the path, starting at Root
        IXIdPath CreateChildPath(IXId xid);

        // append child path at the end of the path, starting at the last folder
        IXIdPath AppendChildPath(IXId xid);

        /// <summary>
        /// Moves one step from a parent toward its descendants; returns false once the path runs
        /// out.
        /// </summary>
        bool MoveNext();
        /// <summary>
        /// Puts the cursor back at the start so the same path can be walked again.
        /// </summary>
        void Reset();
    }
}
